/*
 * Keeps the slide panel's thumbnails and big pictures in step with effectPicResult. WhenStart
 * fetches the plan's gallery and passes it to OnEndSortedThumb, which builds one thumbnail per
 * picture from the hidden template and resets the panel. The sibling index of
 * currentDisplayingThumb is the page index, and ShowEffectPictures,
 * RefreshEffectPictureDescription and DescriptionEndEdit all read it. While currentDisplayingThumb
 * is null, no big picture, name or description is shown or sent. Every time a slide ends, the big
 * pictures around the new page are reloaded.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 方案的效果图：大图按页滑动(SlidePanel，三张大图轮换使用)，下面一排缩略图标出当前页；
/// 显示并可修改当前效果图的说明，可打开排序界面调整效果图的顺序
/// </summary>
public class EditPlanView : ViewPresenter
{
    public ImageView close;
    public ImageView sort;
    public SlidePanel slidePanel;
    public Text pictureName;
    public InputFieldView pictureDescription;

    public HousePlanInfo housePlanInfo;

    /// <summary>
    /// 效果图，按显示的顺序
    /// </summary>
    public List<EffectPicture> effectPicResult = new List<EffectPicture>();

    /// <summary>
    /// 高亮的缩略图(当前页)
    /// </summary>
    public Transform currentDisplayingThumb;

    /// <summary>
    /// 大图已载入的那一页；滑向还没载入的一页时先显示载入中的图
    /// </summary>
    public int lastFullDisplayingThumbIndex;

    private GameObject thumbTemplate;

    protected override void WhenAwake()
    {
        // 缩略图的子物体序号要与页序号一致，所以模板移出缩略图排
        thumbTemplate = slidePanel.thumbPicGrid.transform.GetChild(0).gameObject;
        // Moving the template out of the grid before any thumb exists also keeps it out of
        // OnEndSortedThumb's loop, which destroys every grid child.
        thumbTemplate.transform.SetParent(transform, false);
        thumbTemplate.SetActive(false);
        slidePanel.editPlanView = this;
        slidePanel.EndSlideEventHandler += ShowEffectPictures;
        sort.AddClickListener(SortClick);
        pictureDescription.inputField.onEndEdit.AddListener(DescriptionEndEdit);
    }

    protected override void WhenStart()
    {
        base.WhenStart();
        // Only an OK status with a list rebuilds the view; a failure leaves it as it was.
        APIHelper.GetHousePlanGallery(housePlanInfo.Id, (list, status) =>
        {
            if (status == HTTPStatus.OK && list != null)
            {
                OnEndSortedThumb(list);
            }
        });
    }

    /// <summary>
    /// 按新的顺序重排缩略图，回到第一页
    /// </summary>
    public void OnEndSortedThumb(List<EffectPicture> list)
    {
        effectPicResult = list;
        Transform grid = slidePanel.thumbPicGrid.transform;
        // Each child is detached before Destroy, which only takes effect at frame end, so the new
        // thumbs' sibling indexes start at 0 straight away. Walking backwards keeps the remaining
        // indexes valid as children leave.
        for (int i = grid.childCount - 1; i >= 0; i--)
        {
            Transform old = grid.GetChild(i);
            old.SetParent(null, false);
            Destroy(old.gameObject);
        }
        foreach (EffectPicture picture in effectPicResult)
        {
            GameObject thumb = Instantiate(thumbTemplate, grid, false);
            thumb.SetActive(true);
            thumb.transform.Find("Frame").gameObject.SetActive(false);
            RawImageManager.Instance.SetRawImage(RawImageFlag.Picture, picture.Thumb, thumb.GetComponentInChildren<RawImage>(), false, null, PlaceHolderType.X16x9);
        }
        // Cleared because the thumb it pointed to has just been destroyed.
        currentDisplayingThumb = null;
        slidePanel.OnEndSortedThumb();
        Transform pictures = slidePanel.effectPicGrid.transform;
        for (int i = 0; i < pictures.childCount; i++)
        {
            // Slots beyond the picture count are hidden: with two pictures and three slots, the
            // third slot is turned off.
            pictures.GetChild(i).gameObject.SetActive(i < effectPicResult.Count);
        }
        if (effectPicResult.Count > 0)
        {
            // Skipped for an empty list, since there is no thumb to highlight.
            slidePanel.InitiallizeScrPosArray();
            slidePanel.SetThumbHighlight();
        }
        ShowEffectPictures();
        RefreshEffectPictureDescription();
    }

    /// <summary>
    /// 三张大图依次显示当前页前后的效果图(首尾页时靠边)
    /// </summary>
    private void ShowEffectPictures()
    {
        if (currentDisplayingThumb == null)
            return;
        int current = currentDisplayingThumb.GetSiblingIndex();
        Transform pictures = slidePanel.effectPicGrid.transform;
        // first is the picture for slot 0: one before the current page, clamped so the slots never
        // run past the end. With 5 pictures and 3 slots the bound is 2, so page 0 gives 0
        // (pictures 0–2), page 2 gives 1 (1–3) and page 4 gives 2 (2–4).
        int first = Mathf.Clamp(current - 1, 0, Mathf.Max(0, effectPicResult.Count - pictures.childCount));
        for (int i = 0; i < pictures.childCount && first + i < effectPicResult.Count; i++)
        {
            RawImageManager.Instance.SetRawImage(RawImageFlag.Picture, effectPicResult[first + i].Picture, pictures.GetChild(i).GetComponent<RawImage>(), false, null, PlaceHolderType.X16x9);
        }
        lastFullDisplayingThumbIndex = current;
    }

    /// <summary>
    /// 显示当前页效果图的名称和说明
    /// </summary>
    public void RefreshEffectPictureDescription()
    {
        EffectPicture picture = CurrentPicture();
        pictureName.text = picture == null ? string.Empty : LanguageHelper.Lang(picture.Name);
        pictureDescription.TextContent = picture == null ? string.Empty : picture.Description;
    }

    private EffectPicture CurrentPicture()
    {
        if (currentDisplayingThumb == null)
            return null;
        return effectPicResult[currentDisplayingThumb.GetSiblingIndex()];
    }

    private void DescriptionEndEdit(string description)
    {
        EffectPicture picture = CurrentPicture();
        // Nothing is sent if no page is shown or the text did not change, for example when editing
        // ends without typing.
        if (picture == null || picture.Description == description)
            return;
        APIHelper.ModifyEffectPicture(picture.Id, picture.Name, description, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // The stored description changes only after the server accepts the edit; on any
                // other status it keeps its old value.
                picture.Description = description;
            }
        });
    }

    /// <summary>
    /// 排序界面用效果图和它们缩略图的贴图
    /// </summary>
    private void SortClick(GameObject go)
    {
        Dictionary<EffectPicture, Texture> thumbTextures = new Dictionary<EffectPicture, Texture>();
        for (int i = 0; i < effectPicResult.Count; i++)
        {
            // Thumb i belongs to picture i, so the sort view gets each picture with the texture
            // its thumb shows right now.
            thumbTextures[effectPicResult[i]] = slidePanel.thumbPicGrid.transform.GetChild(i).GetComponentInChildren<RawImage>().texture;
        }
        Singleton<UIManager>.Instance.ShowUI(UIType.ThumbSortingView, null, effectPicResult, thumbTextures);
    }
}
