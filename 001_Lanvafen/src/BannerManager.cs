/*
 * Runs a rotating banner: Start loads background and foreground textures from Resources, sizes a
 * ScrollViewPage to one page per texture and marks the first dot as selected. A five-second
 * TimeHelper, ticked from Update, forces a slide on each timeout. ScrollViewPage then raises
 * BeginChangePage, which puts the incoming texture pair on NextPage, and EndChangePage, which
 * moves the selected dot. Update also resizes the pages when the screen size changes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// banner控制器
/// </summary>
public class BannerManager : MonoBehaviour
{
    public Texture[] bg;
    public Texture[] textures;                      // banner图片
    private TimeHelper timeHelper;
    private Transform dots;                         //点
    private Sprite[] dotSprite;

    private ScrollViewPage scrollViewPage;
    private int screenWidth;
    private int screenHeight;
    RectTransform rectTransform;


    // Use this for initialization
    void Start()
    {
        // bg is indexed with the same page index as textures, so it needs at least as many
        // entries; Start reads bg[0] and textures[0], so each folder must hold at least one
        // texture.
        bg = Resources.LoadAll<Texture>(@"NewUI/Textures/BannerBg");
        textures = Resources.LoadAll<Texture>(@"NewUI/Textures/Banner");
        dots = transform.Find("BannerDots");
        dotSprite = new Sprite[]{
            Singleton<UIManager>.Instance.GetSprite("dot_unselect"),
            Singleton<UIManager>.Instance.GetSprite("dot_select") };
        rectTransform = gameObject.GetComponent<RectTransform>();

        // 点
        for (int i = 0; i < dots.childCount; i++)
        {
            if (i < textures.Length)
            {
                dots.GetChild(i).GetComponent<Image>().sprite = dotSprite[0];
            }
            else
            {
                dots.GetChild(i).gameObject.SetActive(false);
            }
        }

        // With one texture or none, timeHelper stays null, so the banner never auto-slides; Update
        // checks for null before ticking it.
        if (textures.Length > 1)
        {
            // 定时器
            timeHelper = new TimeHelper(5f);
            timeHelper.TimeOutEvent += TimeOutEvent;
        }
        scrollViewPage = transform.Find("ScrollViewPage").GetComponent<ScrollViewPage>();
        scrollViewPage.MaxPageCount = textures.Length;
        scrollViewPage.cellSize = new Vector2(rectTransform.rect.width, GetComponent<RectTransform>().rect.height);
        scrollViewPage.Excute();
        scrollViewPage.FillCurPage();

        scrollViewPage.FillNextPage();

        scrollViewPage.BeginChangePage += this.BeginChangePage;
        scrollViewPage.EndChangePage += this.EndChangePage;

        // banner
        scrollViewPage.CurPage.GetChild(0).GetComponent<RawImage>().texture = bg[0];
        scrollViewPage.CurPage.GetChild(0).GetChild(0).GetComponent<RawImage>().texture = textures[0];

        dots.GetChild(0).GetComponent<Image>().sprite = dotSprite[1];

        screenWidth = Screen.width;
        screenHeight = Screen.height;
    }

    private void Update()
    {
        if (timeHelper != null)
        {
            timeHelper.OnUpdate();
        }

        if (screenWidth != Screen.width || screenHeight != Screen.height)
        {
            scrollViewPage.cellSize = new Vector2(rectTransform.rect.width, 200);
            scrollViewPage.ReSize();
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }

    }

    /// <summary>
    /// 定时器时间到
    /// </summary>
    private void TimeOutEvent()
    {
        scrollViewPage.ForeceSlider(false);
    }

    /// <summary>
    /// 换点
    /// </summary>
    /// <param name="per">前一个</param>
    /// <param name="cur">当前一个</param>
    private void ChangeDot(int per, int cur)
    {
        dots.GetChild(per).GetComponent<Image>().sprite = dotSprite[0];
        dots.GetChild(cur).GetComponent<Image>().sprite = dotSprite[1];
    }

    /// <summary>
    /// 开始换页
    /// </summary>
    /// <param name="forward"></param>
    void BeginChangePage(bool forward)
    {
        if (forward)
        {
            // CurPageIndex is used as 1-based here; moving down from page 1 gives 0, which wraps
            // to the last page. With 3 textures: 1 → 3, which loads bg[2] and textures[2].
            int nextPageIndx = scrollViewPage.CurPageIndex - 1;         // 下一个
            if (nextPageIndx <= 0)
            {
                nextPageIndx = textures.Length;
            }
            scrollViewPage.NextPage.GetChild(0).GetComponent<RawImage>().texture = bg[nextPageIndx - 1];
            scrollViewPage.NextPage.GetChild(0).GetChild(0).GetComponent<RawImage>().texture = textures[nextPageIndx - 1];
        }

        else
        {
            // Moving up past the last page wraps to page 1. With 3 textures: 3 → 4 → 1, which
            // loads bg[0] and textures[0].
            int nextPageIndx = scrollViewPage.CurPageIndex + 1;         // 上一个
            if (nextPageIndx > textures.Length)
            {
                nextPageIndx = 1;
            }
            scrollViewPage.NextPage.GetChild(0).GetComponent<RawImage>().texture = bg[nextPageIndx - 1];
            scrollViewPage.NextPage.GetChild(0).GetChild(0).GetComponent<RawImage>().texture = textures[nextPageIndx - 1];
        }
    }

    void EndChangePage(bool forward)
    {
        if (forward)
        {
            // This unselects dot index-1 and selects dot CurPageIndex-1. With 3 textures and
            // CurPageIndex 2: index 3, dot 2 is cleared and dot 1 is selected; with CurPageIndex
            // 3, index wraps to 1, so dot 0 is cleared.
            int index = scrollViewPage.CurPageIndex + 1;
            if (index > textures.Length)
            {
                index = 1;
            }
            int per = scrollViewPage.CurPageIndex - 1;
            ChangeDot(index - 1, per);
        }

        else
        {
            // Selects dot CurPageIndex-1 and clears the dot before it, wrapping to the last dot.
            // With 3 textures and CurPageIndex 1: index 0, per -1 → 2, so dot 2 is cleared and dot
            // 0 is selected.
            int index = scrollViewPage.CurPageIndex - 1;
            int per = index - 1;
            if (index - 1 < 0)
            {
                per = textures.Length - 1;
            }
            ChangeDot(per, index);
        }
    }
}
