/*
 * Shared singleton state for the home panel: the search model, the cached design works and
 * thumbnail addresses, companies fetched page by page, and designers. Init creates the empty
 * containers, and the fetch methods fill them from APIHelper responses.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;

/// <summary>
/// 富家主面板model
/// </summary>
public class RichHomeModel : Singleton<RichHomeModel>
{
    public SearchModel searchModel;                 // 搜索
    public List<string> designWorkPic;              // designWork的图片地址

    public DesignWorks designWorks;

    public List<Company> companys;
    /// <summary>
    /// Upper bound used by CompanyItem when stepping; it starts at 8 and is replaced by the Count
    /// of each successful company response.
    /// </summary>
    public int maxCompany = 8;

    public List<Designer> designers;

    protected override void Init()
    {
        searchModel = new SearchModel();
        designWorkPic = new List<string>();
        designWorks = null;

        companys = new List<Company>();
        designers = new List<Designer>();
    }

    /// <summary>
    /// 获取指定公司信息
    /// </summary>
    /// <param name="index"></param>
    /// <param name="callback"></param>
    public void GetCompany(int index, Action<Company> callback)
    {
        // A missing entry is treated the same as a null slot from padding: both trigger a fetch of
        // the page that holds the index.
        if (index >= companys.Count || companys[index] == null)
        {
            // Pages hold 8 companies and are 1-based. For index 10: page 2, whose items are
            // written from position 8 onward, padding the list with nulls up to that point.
            int page = (index / 8) + 1;
            APIHelper.GetCompanys(string.Empty, page,8, (Companys c, HTTPStatus s) =>
            {
                // Writes each page at its own offset; a failed or empty response, or an index past
                // the last company, never calls back.
                if (s == HTTPStatus.Success && c.Count > 0)
                {
                    maxCompany = c.Count;
                    int pos = (page - 1) * 8;
                    foreach (Company item in c.Items)
                    {
                        while (companys.Count <= pos) companys.Add(null);
                        companys[pos++] = item;
                    }
                    if (index < companys.Count && companys[index] != null)
                        callback(companys[index]);
                }
            });
        }
        else
        {
            // Cached companies are returned synchronously, before this method returns.
            callback(companys[index]);
        }
    }

    /// <summary>
    /// 获取设计师列表
    /// </summary>
    /// <param name="count"></param>
    /// <param name="callback"></param>
    public void GetDesigner(int count, Action<List<Designer>> callback)
    {
        // Requests the first page with count items; the stored list is replaced and the callback
        // runs only on success.
        APIHelper.GetDesigners(string.Empty, 1, count, (Designers d, HTTPStatus s) =>
        {
            if (s == HTTPStatus.Success)
            {
                designers = d.Items;
                callback(designers);
            }
        });
    }
}
