/*
 * Singleton model behind a decoration menu that builds category groups from the config, fetches
 * goods or favorite goods one page at a time, and manages their thumbnail textures through
 * RawImageManager. Init must run before the other members, because it creates the dictionaries and
 * lists they use and subscribes to room-selection events. The isGoods flag is shared between
 * GetGoods and GetFavoriteGoodsItems, so only the most recently requested kind of list reaches its
 * callback. Per-page texture URLs recorded by CacheTex are what Release(int) later destroys.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewDecorateMenuModel : Singleton<NewDecorateMenuModel>
{
    public Dictionary<string, Sprite> iconDict = new Dictionary<string, Sprite>();
    private CategoryConfig config;
    public List<NewMenuGroup> hardGroup;
    public Dictionary<int, GoodsItem> GoodsItemDict = new Dictionary<int, GoodsItem>();
    public bool isGoods;
    /// <summary>
    /// Size of the thumbnail window around the current index: LoadTexture keeps half of it on each
    /// side. With 128 and index 100, the thumbnails at keys 36 and 164 are destroyed.
    /// </summary>
    public int textureCount = 128;
    public List<NewMenuGroup> softGroup;
    public List<NewMenuGroup> suitGroup;
    public List<Style> styles;
    public List<ColorType> colors;
    public List<Brand> brands;
    public List<RoomType> roomType;

    public string curFirstSelectName;
    public string curSecondSelectName;
    public string tableFirstSelectName;

    public const int pageSize = 16;
    public const int suitPageSize = 8;

    public Dictionary<int, List<Brand>> BrandList { get; private set; }

    protected override void Init()
    {
        config = ConfigHelper.Category;
        BrandList = new Dictionary<int, List<Brand>>();

        styles = config.Styles;
        colors = config.Colors;
        roomType = config.RoomTypes;
        hardGroup = new List<NewMenuGroup>();
        softGroup = new List<NewMenuGroup>();
        // Each second-level entry of the first top-level category becomes a hard group, and those
        // of every later category become soft groups. The group key is "firstId_secondId", so
        // first 3 and second 7 give "3_7".
        for (int i = 0; i < config.Categorys.Count; i++)
        {
            var firstLevel = config.Categorys[i];
            for (int j = 0; j < firstLevel.SecondLevels.Count; j++)
            {
                var s = firstLevel.SecondLevels[j];
                // The id and name arrays are parallel: index k holds the k-th third level's id and
                // name.
                string[] array = new string[s.ThirdLevels.Count];
                string[] array2 = new string[array.Length];
                for (int k = 0; k < array.Length; k++)
                {
                    array[k] = s.ThirdLevels[k].Id.ToString();
                    array2[k] = s.ThirdLevels[k].Name;
                }
                if (i == 0)
                {
                    hardGroup.Add(new NewMenuGroup(firstLevel.Id + "_" + s.Id, s.Name, array, array2, s.Alias));
                }
                else
                {
                    softGroup.Add(new NewMenuGroup(firstLevel.Id + "_" + s.Id, s.Name, array, array2, s.Alias));
                }
            }
        }
        CreateSuitGroupInfo();

        CacheGoods = new Dictionary<int, GoodsItems>();
        pageWebTexture = new Dictionary<int, List<string>>();
        needCachePages = new List<int>();

        // The handler receives the previous and current room ids.
        EventDispatcher.AddListener<string, string>(MyEventType.SelectRoom, SelectRoom);
    }

    public void LoadTexture(int index, string thumb, string name, RawImage rawImage, Action<Texture2D, string> texture)
    {
        // Releases only the two thumbnails exactly at the window edges, so a caller is expected to
        // step the index one at a time. Key 0 is never released here because the check is strictly
        // greater than zero. The upper check relies on the keys running contiguously, so any index
        // below Count is present.
        int preTextureIndex = index - textureCount / 2;
        if (preTextureIndex > 0)
            RawImageManager.Instance.DestroyTex(GoodsItemDict[preTextureIndex].Thumb);

        int afterextureIndex = index + textureCount / 2;
        if (afterextureIndex < GoodsItemDict.Count)
            RawImageManager.Instance.DestroyTex(GoodsItemDict[afterextureIndex].Thumb);

        RawImageManager.Instance.SupSetRawImage(RawImageFlag.Goods, thumb, name, rawImage, texture, PlaceHolderType.X1x1);
    }

    /// <summary>
    /// A non-standard icon uses the "_1" variant name. Results are cached even when Resources.Load
    /// returns null, so a missing sprite is looked up only once.
    /// </summary>
    public Sprite GetIconSpiret(string name, bool isStanded = true)
    {
        if (!isStanded)
            name += "_1";
        if (iconDict.ContainsKey(name))
            return iconDict[name];

        string path = "Textures/NewDecorateSort/" + name;
        Sprite s = Resources.Load<Sprite>(path);
        iconDict.Add(name, s);
        return s;
    }

    public void ReleaseTexture()
    {
        foreach (var item in GoodsItemDict.Values)
        {
            RawImageManager.Instance.DestroyTex(item.Thumb);
        }
    }

    private void CreateSuitGroupInfo()
    {
        suitGroup = new List<NewMenuGroup>();
        // Single placeholder suit group with empty key and name, two empty entries and the alias
        // "CS".
        suitGroup.Add(new NewMenuGroup(string.Empty, string.Empty, new string[]{ string.Empty ,string.Empty }, new string[]{ string.Empty, string.Empty }, "CS"));
    }

    public Dictionary<int, GoodsItems> CacheGoods { get; private set; }

    public void GetGoods(int firstId, int secondId, int thirdId, int page, int styleId,
                         int colorId, int brandId, string keywork, int tag, int accessrange, Action<GoodsItems> callback)
    {
        // The flag is set before aborting the pending request. If the user switches to favorites,
        // a late goods response fails the isGoods check and is dropped, and the reverse holds in
        // GetFavoriteGoodsItems.
        isGoods = true;
        APIHelper.AbortPrevious();

        APIHelper.GetGoodsItems(firstId, secondId, thirdId, page, pageSize, keywork, styleId, colorId, brandId, accessrange, tag, (list, status) =>
        {
            if (status == HTTPStatus.Success && isGoods)
            {
                callback(list);
            }
        });
    }

    public void GetFavoriteGoodsItems(string keyword, int page, Action<GoodsItems> callback)
    {
        isGoods = false;
        APIHelper.AbortPrevious();

        APIHelper.GetFavoriteGoodsItems(keyword, page, pageSize, (list, status) =>
         {
             if (status == HTTPStatus.Success && !isGoods)
             {
                 callback(list);
             }
         });
    }

    public void SetBrands(int id)
    {
        // The id must already be a key in BrandList, since the indexer throws otherwise.
        brands = BrandList[id];
    }

    public void SetBrands(List<Brand> brands)
    {
        this.brands = brands;
    }
    private Dictionary<int, List<string>> pageWebTexture;
    private List<int> needCachePages;

    /// <summary>
    /// Records each URL once per page, so Release(int) can destroy that page's textures, then
    /// requests the texture through RawImageManager.
    /// </summary>
    private void CacheTex(int page, string url)
    {
        if (!pageWebTexture.ContainsKey(page))
            pageWebTexture.Add(page, new List<string>());

        if (!pageWebTexture[page].Contains(url))
            pageWebTexture[page].Add(url);

        RawImageManager.Instance.GetTex(RawImageFlag.Goods, url, false, Priority.Normal);
    }

    private void Release(int page)
    {
        if (!pageWebTexture.ContainsKey(page))
            return;

        RawImageManager.Instance.DestroyTex(pageWebTexture[page].ToArray());
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Clears cached goods and pending pages, and destroys every Goods-flagged texture.
    /// </summary>
    public void Release()
    {
        CacheGoods.Clear();
        needCachePages.Clear();
        RawImageManager.Instance.DestroyCacheTex(RawImageFlag.Goods);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Both ids are ignored; the event is forwarded only when SelectRoomAct has a subscriber.
    /// </summary>
    public void SelectRoom(string lastid, string curid)
    {
        if (DecorateMenuModel.SelectRoomAct != null)
        {
            DecorateMenuModel.SelectRoomAct();
        }
    }
}
