/*
 * Holds the decoration menu data as a singleton: Init reads the category config into hard and soft
 * menu groups plus style, colour, room type and material lists, and registers for room-selection
 * events. Brand lists are fetched per second-level id and kept. Goods are fetched page by page,
 * and the last filter set is remembered. When that filter changes, every cached page and goods
 * texture is dropped. After each page is served, up to two pages on each side are prefetched one
 * after another, and pages further away are evicted. Two counters, requestVersion and
 * chainVersion, let late replies from a superseded filter or prefetch queue be ignored.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class DecorateMenuModel : Singleton<DecorateMenuModel>
{
    public Dictionary<int, List<Brand>> BrandList { get; private set; }
    public int excute = 0;

    public Color normalColor, selectColor;
    //硬装 软装
    public List<MenuGroup> hardGroup;
    public List<MenuGroup> softGroup;
    public List<Lanvafen.MelvoVio.Models.Style> styles;
    public List<ColorType> colors;
    public List<RoomType> roomType;
    public List<MaterialCategory> material;

    private CategoryConfig config;

    protected override void Init()
    {
        config = ConfigHelper.Category;
        // When the config is missing nothing here is created, so BrandList, CacheGoods and the
        // menu lists stay null.
        if (config != null)
        {
            normalColor = new Color32(219,219,219,255);
            selectColor = new Color32(45, 99, 255,255);
            BrandList = new Dictionary<int, List<Brand>>();
            styles = config.Styles;
            colors = config.Colors;
            roomType = config.RoomTypes;
            material = config.MaterialCategorys;
            hardGroup = new List<MenuGroup>();
            softGroup = new List<MenuGroup>();
            for (int i = 0, length = config.Categorys.Count; i < length; i++)
            {
                FirstLevel first = config.Categorys[i];
                for (int j = 0, jLength = first.SecondLevels.Count; j < jLength; j++)
                {
                    SecondLevel second = first.SecondLevels[j];
                    string[] ids = new string[second.ThirdLevels.Count];
                    string[] name = new string[ids.Length];
                    for (int k = 0, kLength = ids.Length; k < kLength; k++)
                    {
                        ids[k] = second.ThirdLevels[k].Id.ToString();
                        name[k] = second.ThirdLevels[k].Name;
                    }
                    // Only the first first-level category feeds hardGroup, and every later one
                    // goes to softGroup. Each second level becomes one group keyed as first id,
                    // underscore, second id, so 3 and 12 give "3_12". The group carries its
                    // third-level ids as strings and their names in matching order.
                    if (i == 0)
                    {
                        hardGroup.Add(new MenuGroup(first.Id + "_" + second.Id, second.Name, ids, name));
                    }
                    else
                    {
                        softGroup.Add(new MenuGroup(first.Id + "_" + second.Id, second.Name, ids, name));
                    }
                }
            }
            CacheGoods = new Dictionary<int, GoodsItems>();
            pageWebTexture = new Dictionary<int, List<string>>();
            needCachePages = new List<int>();
            EventDispatcher.AddListener<string,string>(MyEventType.SelectRoom, this.SelectRoom);
        }
    }

    public void GetBrand(int secondid, System.Action<List<Brand>> callback)
    {
        // A stored null counts as a miss and is requested again. When the request fails, the
        // callback is never called.
        if (BrandList.ContainsKey(secondid) && BrandList[secondid] != null)
        {
            if (callback != null)
            {
                callback(BrandList[secondid]);
            }
        }
        else
        {
            APIHelper.GetBrands(secondid, (list, status) =>
            {
                if (status == HTTPStatus.SUCCEEDED)
                {
                    BrandList[secondid] = list;
                    if (callback != null)
                    {
                        callback(list);
                    }
                }
            });
        }
    }

    public List<ThirdLevel> GetThirdList(string firstId, string secondId)
    {
        // int.Parse throws on ids that are not integers. A match returns the config's own
        // ThirdLevels list, and an unmatched id yields a new empty list.
        FirstLevel first = config.Categorys.Find((item) =>
            {
                return item.Id == int.Parse(firstId);
            });
        if (first != null)
        {
            SecondLevel second = first.SecondLevels.Find((item) =>
                {
                    return item.Id == int.Parse(secondId);
                });
            if (second != null)
            {
                return second.ThirdLevels;
            }
        }
        return new List<ThirdLevel>();
    }

    public Dictionary<int, GoodsItems> CacheGoods { get; private set; }
    public void GetGoods(int firstId, int secondId, int thirdId, int page, int styleId, int colorId, int brandId, string keywork, Action<GoodsItems> callback)
    {
        // The page number is not part of this comparison. Moving between pages therefore keeps the
        // cache, while any other filter change calls Release and empties it.
        if (this.firstId != firstId || this.secondId != secondId || this.thirdId != thirdId || this.styleId != styleId || this.colorId != colorId || this.brandId != brandId || this.keywork != keywork)
        {
            Release();
        }

        this.firstId = firstId;
        this.secondId = secondId;
        this.thirdId = thirdId;
        this.styleId = styleId;
        this.colorId = colorId;
        this.brandId = brandId;
        this.keywork = keywork;

        // A cached page is served synchronously, and the prefetch window is recentred using the
        // maxPage from the last fetch.
        if (CacheGoods.ContainsKey(page))
        {
            callback(CacheGoods[page]);
            CachePages(this.firstId, this.secondId, this.thirdId, page, maxPage);
        }
        else
        {
            int tempPage = page;
            // The captured version lets a reply that arrives after a filter change be dropped. A
            // failed or stale reply never invokes callback.
            int version = requestVersion;
            APIHelper.GetGoodsItems(this.firstId, this.secondId, this.thirdId, tempPage, pageSize, keywork, this.styleId, this.colorId, this.brandId, 0, -1, (list, status) =>
            {
                if (status == HTTPStatus.SUCCEEDED && list != null && version == requestVersion)
                {
                    callback(list);
                    // With list.Count of 14 and six per page, maxPage is ceil(14 / 6) = 3.
                    maxPage = Mathf.CeilToInt(list.Count * 1f / pageSize);
                    // Overwrites the page if a prefetch that finished first already stored it.
                    CacheGoods[tempPage] = list;
                    for (int i= 0, length=list.Items.Count; i<length; i++)
                    {
                        CacheTex(tempPage, list.Items[i].Thumb);
                    }
                    CachePages(this.firstId, this.secondId, this.thirdId, tempPage, maxPage);
                }
            });
        }
    }

    public void Release()
    {
        // Bumping requestVersion invalidates every pending GetGoods and prefetch reply before the
        // caches are emptied and all goods textures destroyed.
        requestVersion++;
        CacheGoods.Clear();
        needCachePages.Clear();
        Singleton<RawImageManager>.Instance.DestroyCacheTex(RawImageFlag.Goods);
        Resources.UnloadUnusedAssets();
    }
    public GoodsItem GetGoodsItem(int id)
    {
        GoodsItem item = null;
        // Searches the cached pages in dictionary order and returns the first item with that id.
        // It returns null when no cached page holds the id.
        foreach (var kv in CacheGoods)
        {
            item = kv.Value.Items.Find((g) =>
            {
                return g.Id == id;
            });
            if (item != null)
            {
                break;
            }
        }
        return item;
    }
    private void CacheTex(int page, string url)
    {
        // Records each thumbnail URL once per page so Release(page) can destroy exactly that
        // page's textures, then asks RawImageManager for the texture.
        if (!pageWebTexture.ContainsKey(page)) { pageWebTexture.Add(page, new List<string>()); }
        if (!pageWebTexture[page].Contains(url)) { pageWebTexture[page].Add(url); }
        Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Goods, url);
    }

    private int firstId;
    private int secondId;
    private int thirdId;
    private int styleId;
    private int colorId;
    private int brandId;
    private string keywork;
    private int maxPage;
    private int low;
    private int hight;
    private int requestVersion;
    private int chainVersion;
    public const int pageSize = 6;
    //以缓存清单页图片　当前屏幕前后两屏
    private void CachePages(int first,int second,int third,int curPage,int maxPage)
    {
        // The window is curPage ± 2 clamped to 1..maxPage: page 1 of 3 gives pages 1 to 3, and
        // page 5 of 4 gives 3 to 4. With maxPage 0, hight falls below low and nothing is queued.
        low = curPage - 2;
        if (low<1)
        {
            low = 1;
        }
        hight = curPage + 2;
        if (hight>maxPage)
        {
            hight = maxPage;
        }
        // The keys to evict are collected first because a dictionary cannot be changed while it is
        // enumerated. Eviction uses the unclamped ±2 distance.
        List<int> pages = new List<int>();
        foreach (var kv in CacheGoods)
        {
            if (kv.Key - curPage > 2 || kv.Key - curPage < -2)
            {
                pages.Add(kv.Key);
            }
        }
        for (int i = 0; i < pages.Count; i++) { CacheGoods.Remove(pages[i]);Release(pages[i]); }
        // Bumping chainVersion makes replies from the previous prefetch queue stale before the
        // queue is rebuilt.
        chainVersion++;
        needCachePages.Clear();
        for (int i = low; i <=hight; i++)
        {
            needCachePages.Add(i);
        }
        WaitCacheGoods();
    }
    //缓存商品
    private void WaitCacheGoods()
    {
        // Fetches queued pages one at a time and skips pages that are already cached. Each
        // successful reply stores its page, requests its thumbnails, dequeues it and starts the
        // next fetch. A failed reply stops the chain until CachePages runs again.
        if (needCachePages.Count > 0)
        {
            if (CacheGoods.ContainsKey(needCachePages[0]))
            {
                needCachePages.RemoveAt(0);
                WaitCacheGoods();
                return;
            }
            int cachePage = needCachePages[0];
            int version = requestVersion, chain = chainVersion;
            APIHelper.GetGoodsItems(firstId, secondId, thirdId, cachePage, pageSize, keywork, styleId, colorId, brandId, 0, -1, (list, status) =>
            {
                // The Count check keeps RemoveAt from running on a queue that was emptied
                // meanwhile, for example by Release.
                if (status == HTTPStatus.SUCCEEDED && list != null && needCachePages.Count > 0 && version == requestVersion && chain == chainVersion)
                {
                    // A reply from a queue that was rebuilt meanwhile is dropped above.
                    CacheGoods[cachePage] = list;
                    for (int i = 0, length = list.Items.Count; i < length; i++)
                    {
                        CacheTex(cachePage, list.Items[i].Thumb);
                    }
                    needCachePages.RemoveAt(0);
                    WaitCacheGoods();
                }
            });
        }
    }

    private Dictionary<int, List<string>> pageWebTexture;
    private List<int> needCachePages;
    private void Release(int page)
    {
        // A page with no recorded thumbnails has nothing to destroy.
        if (!pageWebTexture.ContainsKey(page)) { return; }
        Singleton<RawImageManager>.Instance.DestroyTex(pageWebTexture[page].ToArray());
        Resources.UnloadUnusedAssets();
    }

    //切换房间时调用，装修菜单从底层数据刷新至界面
    public static Action SelectRoomAct;
    public static string curSelectRoomId;
    /// <summary>
    /// Both room ids are ignored. The handler only forwards to SelectRoomAct when one is assigned.
    /// </summary>
    public void SelectRoom(string lastid,string curid)
    {
        if (SelectRoomAct != null)
        {
            SelectRoomAct();
        }
    }
}
