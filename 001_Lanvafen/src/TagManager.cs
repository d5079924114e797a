/*
 * Caches tag lists per tag type on top of APIHelper's tag requests. GetTags answers from tagsDict
 * when the type is already cached, and otherwise fetches the list and stores it. Add, delete and
 * rename requests update the cached lists only after an OK response, so the cache follows the
 * changes the server accepted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class TagManager : Singleton<TagManager> {

    /// <summary>
    /// Cached tag lists keyed by the type number; created in Init and empty until GetTags or AddTag
    /// fill it.
    /// </summary>
    public Dictionary<int, List<TagItem>> tagsDict;

    protected override void Init() {
        tagsDict = new Dictionary<int, List<TagItem>>() ;
    }

    /// <summary>
    /// 请求tag数据
    /// </summary>
    /// <param name="type">tag的type参数</param>
    /// <param name="action">请求成功action</param>
    public void GetTags(int type,Action<List<TagItem>> action) {
        List<TagItem> tagList = null;
        // A cache hit calls action synchronously; a miss calls it later from the request callback.
        if (tagsDict.ContainsKey(type))
        {
            tagList = tagsDict[type];
            action(tagList);
        }
        else
        {
            APIHelper.GetTags(type, (list, status) =>
            {
                // On a failed request nothing is cached and action is never called, so the next
                // call requests again.
                if (status == HTTPStatus.OK)
                {
                    tagList = list;
                    tagsDict.Add(type, list);
                    action(tagList);
                    Debug.Log("获取数据成功");
                }
            });
        }


    }

    /// <summary>
    /// 增加标签
    /// </summary>
    /// <param name="type">tag的type参数</param>
    /// <param name="name">增加的tag的名字</param>
    /// <param name="action">请求成功action执行方法</param>
    public TagItem AddTag(int type, string name, Action<TagItem> action) {
        TagItem tag = null;
        APIHelper.DoWaiting();
        APIHelper.AddTag(name, type, (item, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // Adding to an uncached type creates an empty list for it; GetTags then treats
                // that type as cached and serves this list.
                if (!tagsDict.ContainsKey(type))
                {
                    List<TagItem> kk = new List<TagItem>();
                    tagsDict.Add(type, kk);
                }
                tag = item;
                // The cached item carries the name that was sent, whatever name the response held.
                tag.Name = name;
                tag.Id = item.Id;
                tagsDict[type].Add(item);
                action(item);
                Debug.Log("增加完标签" + item.Id + " " + item.Name);
            }
        });
        return tag;
    }
    /// <summary>
    /// 删除tag数据
    /// </summary>
    /// <param name="id">tagId</param>
    /// <param name="action">请求成功action</param>
    public void DeleteTag(int id, Action<HTTPStatus> action) {
        Debug.Log("删除id:" + id);
    
        APIHelper.DoWaiting();
        APIHelper.DeleteTag(id,(empty,status)=>{
            if(status == HTTPStatus.OK){
                // Every type's list is searched because the delete takes only an id; at most one
                // entry per list is removed.
                foreach (List<TagItem> item in tagsDict.Values)
                {
                    for (int i = 0; i < item.Count;i++ )
                    {
                        if (id == item[i].Id)
                        {
                            item.Remove(item[i]);
                            break;
                        }
                    }
                }
            }
            // Unlike ModifyTag, action receives the status on failure as well as on success.
            action(status);
        });

    }
    /// <summary>
    /// 修改标签名字
    /// </summary>
    /// <param name="id">tagId</param>
    /// <param name="name">新名字</param>
    /// <param name="action">请求完成action行为</param>
    public void ModifyTag(int id, string name, Action<HTTPStatus> action) {
        APIHelper.ModifyTag(id,name,(empty,status)=>{
            if (status == HTTPStatus.OK) {
                // Renames the first entry with this id in each cached list.
                foreach (List<TagItem> item in tagsDict.Values)
                {
                    for (int i = 0; i < item.Count; i++)
                    {
                        if (id == item[i].Id)
                        {
                            item[i].Name = name;
                            break;
                        }
                    }
                }
                action(status);
            }
           
        });
    }

}
