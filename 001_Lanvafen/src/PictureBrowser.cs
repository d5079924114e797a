/*
 * Pages through the model's effect pictures with a ScrollViewPage, showing one banner dot per
 * picture and loading textures on demand. Init copies picture paths and starts at the current
 * picture. BeginChangePage loads the neighbouring image into the incoming page. EndChangePage
 * moves the selected dot, prefetches nearby textures and reports the shown path through
 * SetCurPageAction. ScrollViewPage indexes are 1-based, while texPath and the dots are 0-based.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Lanvafen.MelvoVio;

public class PictureBrowser : MonoBehaviour {

    public Action<string> SetCurPageAction;
    string[] texPath;
    Transform dots;
    Sprite[] dotSprite;
    ScrollViewPage scrollViewPage;
    Transform item;

    private void Awake()
    {
        scrollViewPage = transform.Find("ScrollViewPage").GetComponent<ScrollViewPage>();
        scrollViewPage.BeginChangePage += BeginChangePage;
        scrollViewPage.EndChangePage += EndChangePage;
    }

    public void TurnEffectPicRightClick()
    {
        scrollViewPage.ForeceSlider(false);
    }

    public void TurnEffectPicLeftClick()
    {
        scrollViewPage.ForeceSlider(true);
    }

    void OnDestroy()
    {
        scrollViewPage.BeginChangePage -= BeginChangePage;
        scrollViewPage.EndChangePage -= EndChangePage;
    }

    public void Init()
    {
        texPath = new string[Singleton<PhotoEditorModel>.Instance.pics.Count];
        for (int i = 0; i < Singleton<PhotoEditorModel>.Instance.pics.Count; i++)
        {
            texPath[i]=Singleton<PhotoEditorModel>.Instance.pics[i].Picture;
        }
        Excute(Singleton<PhotoEditorModel>.Instance.pics.IndexOf(Singleton<PhotoEditorModel>.Instance.curPic));
    }

    public void ItemDelete(int deleteindex,int nextidnex)
    {
        texPath = new string[Singleton<PhotoEditorModel>.Instance.pics.Count];
        for (int i = 0; i < Singleton<PhotoEditorModel>.Instance.pics.Count; i++)
        {
            texPath[i] = Singleton<PhotoEditorModel>.Instance.pics[i].Picture;
        }
        // Removes the deleted picture's dot, so the dot at nextidnex in the shortened list lines
        // up with texPath and is marked selected.
        DestroyImmediate(dots.GetChild(deleteindex).gameObject);
        if (nextidnex != -1)
        {
            RawImage rawImage = scrollViewPage.CurPage.GetChild(0).GetChild(0).GetComponent<RawImage>();
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, texPath[nextidnex], rawImage, false, () => {
                UIUtility.ImageResize(rawImage);
            }, PlaceHolderType.X16x9);
            dots.GetChild(nextidnex).GetComponent<Image>().sprite = dotSprite[1];
            // Page indexes are 1-based; when the current page falls past the new end it wraps to
            // the first page. Checked before MaxPageCount, whose setter clamps the index.
            if (scrollViewPage.curPageIndex > texPath.Length)
                scrollViewPage.curPageIndex = 1;
            scrollViewPage.MaxPageCount = texPath.Length;
        }
    }

    public void Excute(int startPage)
    {
        dots = transform.Find("BannerDots");
        item = dots.GetChild(0);
        item.gameObject.SetActive(true);
        dotSprite = new Sprite[]{Singleton<UIManager>.Instance.GetSprite("dot_unselect_1"),Singleton<UIManager>.Instance.GetSprite("dot_select_1")};
        UIUtility.CheckItem(texPath.Length, item.gameObject, dots, null);
        scrollViewPage.MaxPageCount = texPath.Length;
        // The page view counts from 1, so picture index 0 is page 1.
        scrollViewPage.CurPageIndex = startPage + 1;
        scrollViewPage.cellSize = new Vector2(1643, 924);
        scrollViewPage.Excute(1);
        scrollViewPage.FillCurPage(1);
        scrollViewPage.FillNextPage(1);
        // With no pictures the pages are set up empty and nothing is loaded or reported.
        if (texPath.Length == 0)
            return;
        RawImage rawImage = scrollViewPage.CurPage.GetChild(0).GetChild(0).GetComponent<RawImage>();
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, texPath[startPage], rawImage, false, () => {
            UIUtility.ImageResize(rawImage);
        }, PlaceHolderType.X1x1);
        CacheTex(startPage);
        dots.GetChild(startPage).GetComponent<Image>().sprite = dotSprite[1];

        if (SetCurPageAction != null)
            SetCurPageAction(texPath[startPage]);
    }

    void ChangeDot(int per,int cur)
    {
        dots.GetChild(per).GetComponent<Image>().sprite = dotSprite[0];
        dots.GetChild(cur).GetComponent<Image>().sprite = dotSprite[1];
    }

    void BeginChangePage(bool forward)
    {
        // Here forward means moving to the lower index: from page 3 (index 2), forward loads index
        // 1. Nothing loads past either end.
        int cur = scrollViewPage.CurPageIndex - 1;
        int next = 0;
        if (forward)
        {
            next = cur - 1;
            if (next < 0)
                return;
        }
        else
        {
            next = cur + 1;
            if (next > texPath.Length - 1)
                return;
        }
        RawImage rawImage = scrollViewPage.NextPage.GetChild(0).GetChild(0).GetComponent<RawImage>();
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, texPath[next], rawImage, false, () => {
            UIUtility.ImageResize(rawImage);
        }, PlaceHolderType.X1x1);
    }
    void EndChangePage(bool forward)
    {
        int cur = scrollViewPage.CurPageIndex - 1;
        int next = 0;
        if (forward)
        {
            // cur is already the new page, so the dot to clear is the one just left: forward came
            // from cur + 1, backward from cur - 1, both wrapping. With 4 pictures, landing on
            // index 0 backward clears index 3.
            next = (cur + 1) % texPath.Length;
        }
        else
        {
            next = (cur - 1 + texPath.Length) % texPath.Length;
        }
        ChangeDot(next, cur);
        CacheTex(cur);
        if (SetCurPageAction != null)
            SetCurPageAction(texPath[cur]);
    }

    void CacheTex(int curpage)
    {
        // Requests textures from two before curpage up to one after, since end is exclusive:
        // curpage 5 of 10 fetches indexes 3 to 6.
        int start = curpage - 2;
        if (start < 0)
            start = 0;
        int end = curpage + 2;
        if (end > texPath.Length)
            end = texPath.Length;
        for (int i = start; i < end; i++)
        {
            Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, texPath[i]);
        }
    }
}
