/*
 * Pages a horizontal strip of effect pictures one picture per drag, and keeps a thumbnail strip
 * scrolled and highlighted to match. The drag handlers record where the pointer and scroll
 * position start and end. OnEndDrag then moves horizontalNormalizedIndex by one, moves one of the
 * three picture children to the far end of the grid, and sets the target normalized position.
 * Update eases the scroll rect toward that target and raises EndSlideEventHandler once it arrives.
 * The current thumbnail and lastFullDisplayingThumbIndex are shared with editPlanView.
 * SetHorizontalNormalizedArray must run before the first drag ends, because OnEndDrag indexes
 * horizontalNormalizedPosArray.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SlidePanel : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    //特效照片预加载时的贴图
    public RawImage rawImageLoading;
    public ScrollRect effectPicScr;
    public GridLayoutGroup effectPicGrid;
    public ScrollRect thumbPicScr;
    public GridLayoutGroup thumbPicGrid;
    public EditPlanView editPlanView;
    /// <summary>
    /// Width of one picture slot; the grid is this times the slot count, and 4920 below is three
    /// slots (3 × 1640).
    /// </summary>
    private const float EFFECT_PICTURE_WIDTH = 1640f;
    private const float EFFECT_PICTURE_HEIGH = 751f;
    /// <summary>
    /// Spacing between thumbnails, used by SetThumbGridPos to work out which thumbnails are in
    /// view.
    /// </summary>
    private const float THUMB_HORIZONTAL_INTERVAL = 404.46f;
    private float scrBeginDragPos;
    private float scrEndDragPos;
    private Vector2 pointerBeginDragPos;
    private Vector2 pointerEndDragPos;
    /// <summary>
    /// Index of the shown picture in horizontalNormalizedPosArray, and also the child index of the
    /// highlighted thumbnail.
    /// </summary>
    [HideInInspector]
    public int horizontalNormalizedIndex;
    [HideInInspector]public double horizontalNormalizedPos;
    [HideInInspector]public int horizontalNormalizedPosArrayLength;
    /// <summary>
    /// Normalized scroll position of each slot, evenly spaced from 0 to 1.
    /// </summary>
    [HideInInspector]public double[] horizontalNormalizedPosArray;
    [HideInInspector]public int leftFarthestIndex;
    [HideInInspector]public int rightFarthestIndex;
    /// <summary>
    /// Set when a slide is committed and cleared by Update after EndSlideEventHandler is raised, so
    /// the event fires once per slide.
    /// </summary>
    [HideInInspector]
    public bool isBeginCalculate;
    private bool isDraging;
    private bool isTrigger;
    /// <summary>
    /// Lerp factor per second; at 60 fps the scroll covers 7.5/60 = 12.5% of the remaining distance
    /// each frame.
    /// </summary>
    private float bufferSpeed = 7.5f;
    /// <summary>
    /// A drag is ignored only when it travels less than minDistance pixels and its last frame delta
    /// is also below minSpeed.
    /// </summary>
    private double minSpeed = .001f;
    private float minDistance = 350;

    public event Action EndSlideEventHandler;

    void Start ()
    {
        effectPicScr.horizontalNormalizedPosition = 0;
        // Zero sensitivity turns off wheel scrolling, so the position changes only through drags
        // and this script.
        effectPicScr.scrollSensitivity = 0;
    }

    void Update()
    {
        if (!isDraging)
        {
            // While the finger is off, the scroll eases toward the committed slot; the lerp never
            // lands exactly, hence the 0.001 tolerance below.
            effectPicScr.horizontalNormalizedPosition = Mathf.Lerp(effectPicScr.horizontalNormalizedPosition, (float)horizontalNormalizedPos, Time.deltaTime * bufferSpeed);
        }
        if (isBeginCalculate && Mathf.Abs(effectPicScr.horizontalNormalizedPosition - (float)horizontalNormalizedPos) < 0.001f)
        {
            if (EndSlideEventHandler != null)
            {
                EndSlideEventHandler();
            }
            isBeginCalculate = false;
        }
    }

    public void SetHorizontalNormalizedArray(int length)
    {
        // The grid is sized to fit every slot, e.g. length 3 gives 4920 × 751.
        effectPicGrid.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(EFFECT_PICTURE_WIDTH * length, EFFECT_PICTURE_HEIGH);
        horizontalNormalizedPosArrayLength = length;
        horizontalNormalizedPosArray = new double[length];
        // Step between slots, e.g. length 3 gives 0.5 and positions 0, 0.5, 1; length 1 gives a
        // single position 0.
        double a = length <= 1? 0 :  Math.Round(1d / (length - 1), 8);
        double b = 0;
        for (int i = 0; i < horizontalNormalizedPosArray.Length; i++)
        {
            horizontalNormalizedPosArray[i] = b;
            b += a;
        }
        // Requires horizontalNormalizedIndex to be below length, or the lookup throws.
        horizontalNormalizedPos = horizontalNormalizedPosArray[horizontalNormalizedIndex];
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        pointerBeginDragPos = eventData.position;
        scrBeginDragPos = effectPicScr.horizontalNormalizedPosition;
        isDraging = true;
        // isTrigger lets OnDrag run its check only on the first drag event of this gesture.
        isTrigger = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isTrigger)
        {
            if (editPlanView.currentDisplayingThumb == null)
            {
                isTrigger = false;
                return;
            }
            var thumbindex = editPlanView.currentDisplayingThumb.GetSiblingIndex();
            var thumbchildCount = thumbPicGrid.transform.childCount;
            // Past the last fully visible thumbnail and not on the last one, a leftward drag shows
            // the loading texture on the rightmost picture child until the real picture arrives.
            if(thumbindex > editPlanView.lastFullDisplayingThumbIndex && thumbindex < thumbchildCount - 1)
            {
                if (eventData.delta.x < 0)
                {
                    effectPicGrid.transform.GetChild(2).GetComponent<RawImage>().texture = rawImageLoading.texture;
                }
            }
            else if (thumbindex < editPlanView.lastFullDisplayingThumbIndex && thumbindex > 0)
            {
                if (eventData.delta.x > 0)
                {
                    effectPicGrid.transform.GetChild(0).GetComponent<RawImage>().texture = rawImageLoading.texture;
                }
            }
            isTrigger = false;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDraging = false;
        pointerEndDragPos = eventData.position;
        scrEndDragPos = effectPicScr.horizontalNormalizedPosition;
        // Short and slow drags leave the target unchanged, so Update eases the strip back to the
        // current slot.
        if ((pointerEndDragPos - pointerBeginDragPos).magnitude < minDistance)
        {
            if (Math.Abs(eventData.delta.x) < minSpeed)
            {
                return;
            }
        }
        // A rise in normalized position means the content moved left, which advances to the next
        // picture.
        if (scrEndDragPos - scrBeginDragPos > 0)
        {
            // Already on the last slot or the last thumbnail: no advance, and the strip eases
            // back.
            if (horizontalNormalizedIndex == horizontalNormalizedPosArrayLength - 1 || (editPlanView.currentDisplayingThumb != null && editPlanView.currentDisplayingThumb.GetSiblingIndex() == thumbPicGrid.transform.childCount - 1))
            {
                return;
            }
            if (horizontalNormalizedIndex < horizontalNormalizedPosArrayLength - 1)
            {
                horizontalNormalizedIndex++;
                // rightFarthestIndex keeps the highest index reached in this session.
                if (horizontalNormalizedIndex > rightFarthestIndex)
                {
                    rightFarthestIndex = horizontalNormalizedIndex;
                }
                // Thumb scroll and highlight use the new index; the target is read only after
                // RecyclingEffectPic, because that call may rebuild the array at a new length.
                SetThumbGridPos();
                SetThumbHighlight();
                RecyclingEffectPic(EnumSlideDirection.Left);
                horizontalNormalizedPos = horizontalNormalizedPosArray[horizontalNormalizedIndex];
                isBeginCalculate = true;
                editPlanView.RefreshEffectPictureDescription();
            }
        }
        else
        {
            // On the first slot or first thumbnail there is nothing further left, so the strip
            // eases back.
            if (horizontalNormalizedIndex == 0 || (editPlanView.currentDisplayingThumb != null && editPlanView.currentDisplayingThumb.GetSiblingIndex() == 0))
            {
                return;
            }
            if (horizontalNormalizedIndex > 0)
            {
                horizontalNormalizedIndex--;
                // leftFarthestIndex keeps the lowest index reached in this session.
                if (horizontalNormalizedIndex < leftFarthestIndex)
                {
                    leftFarthestIndex = horizontalNormalizedIndex;
                }
                SetThumbGridPos();
                SetThumbHighlight();
                RecyclingEffectPic(EnumSlideDirection.Right);
                horizontalNormalizedPos = horizontalNormalizedPosArray[horizontalNormalizedIndex];
                isBeginCalculate = true;
                editPlanView.RefreshEffectPictureDescription();
            }
        }
    }

    public void InitiallizeScrPosArray ()
    {
        // Starts from three slots and drops one per inactive picture child, e.g. one hidden child
        // leaves two slots.
        horizontalNormalizedPosArrayLength = 3;
        for (int i = 0; i < effectPicGrid.transform.childCount; i++)
        {
            if (!effectPicGrid.transform.GetChild(i).gameObject.activeSelf)
            {
                horizontalNormalizedPosArrayLength --;
            }
        }
        SetHorizontalNormalizedArray(horizontalNormalizedPosArrayLength);
    }

    /// <summary>
    /// 回收特效图片
    /// </summary>
    public void RecyclingEffectPic(EnumSlideDirection dir)
    {
        // Moving forward from slot 2 on, the leftmost picture is moved to the right end so the
        // three children keep covering the view.
        if (dir == EnumSlideDirection.Left && horizontalNormalizedIndex >= 2)
        {
            //缩略图非最右
            if (editPlanView.currentDisplayingThumb.GetSiblingIndex() <= thumbPicGrid.transform.childCount - 2)
            {
                // On the last slot the array grows by one, e.g. from 3 to 4 positions (0, 0.333,
                // 0.667, 1), so the current index moves off the end.
                if (horizontalNormalizedIndex == horizontalNormalizedPosArray.Length - 1)
                {
                    effectPicGrid.GetComponent<RectTransform>().sizeDelta += new Vector2(EFFECT_PICTURE_WIDTH, 0);
                    horizontalNormalizedPosArrayLength += 1;
                    SetHorizontalNormalizedArray(horizontalNormalizedPosArrayLength);
                }
                SetEffectPicPos(dir);
            }
        }
        else if (dir == EnumSlideDirection.Right && horizontalNormalizedIndex <= horizontalNormalizedPosArrayLength - 3)
        {
            //缩略图非最左
            if (editPlanView.currentDisplayingThumb.GetSiblingIndex() >= 1)
            {
                SetEffectPicPos(dir);
            }
            else if (horizontalNormalizedPosArrayLength > 3)
            {
                effectPicGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(4920, EFFECT_PICTURE_HEIGH);
                horizontalNormalizedPosArrayLength = 3;
                SetHorizontalNormalizedArray(horizontalNormalizedPosArrayLength);
            }
        }
    }

    /// <summary>
    /// Shifts one child by three slot widths and reorders it among its siblings, so child 0 stays
    /// leftmost and child 2 stays rightmost for later calls.
    /// </summary>
    private void SetEffectPicPos(EnumSlideDirection dir)
    {
        Transform _GridTransform = effectPicGrid.transform;
        if (dir == EnumSlideDirection.Left)
        {
            _GridTransform.GetChild(0).GetComponent<RectTransform>().anchoredPosition += new Vector2(4920, 0);
            _GridTransform.GetChild(0).SetAsLastSibling();
        }
        else
        {
            _GridTransform.GetChild(2).GetComponent<RectTransform>().anchoredPosition -= new Vector2(4920, 0);
            _GridTransform.GetChild(2).SetAsFirstSibling();
        }
    }

    public void SetThumbGridPos()
    {
        // The first two pictures have no scroll offset, so the strip is tweened back to x = 0.
        if (horizontalNormalizedIndex > 1)
        {
            // Edges of the visible window for this index, e.g. index 3: left = 1079 − 4 × 404.46 =
            // −538.84, right = −1213.38.
            float left = 1079 - (horizontalNormalizedIndex + 1) * THUMB_HORIZONTAL_INTERVAL;
            float right = left - 674.54f;
            float thisPos = thumbPicGrid.GetComponent<RectTransform>().anchoredPosition.x;
            if (thisPos > left)
            {
                // Scrolls one interval past left (−943.30 in the example), clamped so the strip
                // does not go past its end (viewport width minus content width).
                float tarX = (left - THUMB_HORIZONTAL_INTERVAL) < (thumbPicScr.GetComponent<RectTransform>().sizeDelta.x - thumbPicGrid.GetComponent<RectTransform>().sizeDelta.x) ? (thumbPicScr.GetComponent<RectTransform>().sizeDelta.x - thumbPicGrid.GetComponent<RectTransform>().sizeDelta.x) : (left - THUMB_HORIZONTAL_INTERVAL);
                thumbPicGrid.GetComponent<RectTransform>().DOAnchorPosX(tarX, .5f).Play();
            }
            else if (thisPos < right)
            {
                // Scrolls to right + interval (−808.92 in the example), clamped to at most 0.
                float tarX = (right + THUMB_HORIZONTAL_INTERVAL) > 0 ? 0 : (right + THUMB_HORIZONTAL_INTERVAL);
                thumbPicGrid.GetComponent<RectTransform>().DOAnchorPosX(tarX, .5f).Play();
            }
        }
        else
        {
            thumbPicGrid.GetComponent<RectTransform>().DOAnchorPosX(0, .5f).Play();
        }
    }

    public void SetThumbHighlight()
    {
        // Turns off the "Frame" child of the old thumbnail and turns it on for the thumbnail at
        // the new index. This assumes each thumbnail has a "Frame" child and that thumbnail order
        // matches slot order.
        if (editPlanView.currentDisplayingThumb != null)
        {
            editPlanView.currentDisplayingThumb.Find("Frame").gameObject.SetActive(false);
        }
        thumbPicGrid.transform.GetChild(horizontalNormalizedIndex).Find("Frame").gameObject.SetActive(true);
        editPlanView.currentDisplayingThumb = thumbPicGrid.transform.GetChild(horizontalNormalizedIndex);
    }

    /// <summary>
    /// Returns the strip to the first picture after the thumbnails are reordered; the slot array
    /// and highlight are left unchanged.
    /// </summary>
    public void OnEndSortedThumb()
    {
        effectPicScr.horizontalNormalizedPosition = 0;
        horizontalNormalizedIndex = 0;
        horizontalNormalizedPos = 0;
        leftFarthestIndex = 0;
        rightFarthestIndex = 0;
    }
}
