/*
 * Lets the user place and size a crop box inside a UI panel, then copies the image area under the
 * box into a new texture. Pointer events form one gesture. OnPointerDown snapshots the box's rect,
 * its position and the press point, and decides from where the press landed whether the gesture
 * moves the whole box or drags one of eight edge or corner handles. OnDrag rebuilds size and
 * position from those snapshots on each movement, and OnPointerUp switches back to move mode.
 * complete maps the box into the pixels of the grandparent RawImage's texture, copies that area
 * with setText and caps the result at maxSize with SetPixel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Expects to sit on an object with a RectTransform whose parent also has one, since that parent is
/// the area the box lives in. The parent's own parent must carry a RawImage holding a Texture2D.
/// Start, OnDrag and complete all dereference these without checks, apart from the single parent
/// null test in move mode.
/// </summary>
public class CropToolControl : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Upper bound in pixels for the texture complete returns. Each axis is capped on its own by
    /// SetPixel, so a 2048x512 crop comes back as 1024x512 and a 600x600 crop keeps its size.
    /// </summary>
    public Vector2 maxSize = new Vector2(1024, 1024);
    /// <summary>
    /// Replaced by complete on every call with the grandparent RawImage's texture. The as cast
    /// yields null when that texture is not a Texture2D.
    /// </summary>
    public Texture2D sourceTex;
    public Transform rootImage;
    /// <summary>
    /// Assigned in Start from this object's own RectTransform, so any value set in the Inspector is
    /// replaced before use.
    /// </summary>
    public RectTransform rect;
    /// <summary>
    /// Every position in this class is in this rect's local space. Its bounds limit resizing in
    /// OnDrag, limit the centre in ClampToWindow, and are the size that complete divides by.
    /// </summary>
    public RectTransform parentTransform;
    /// <summary>
    /// The box's localPosition at press time. OnDrag adds the total pointer offset to this snapshot
    /// rather than to the current position, so every frame is computed from the start of the
    /// gesture and rounding does not build up.
    /// </summary>
    private Vector3 originalPanelLocalPosition;
    private Vector2 lastPointerPosition;
    /// <summary>
    /// Press point in parentTransform's local space, taken from eventData.position; move mode
    /// measures the pointer's displacement from here.
    /// </summary>
    private Vector2 originalLocalPointerPosition;
    /// <summary>
    /// Full-resolution crop from the most recent complete call; a new Texture2D is created on each
    /// call.
    /// </summary>
    public Texture2D targetTexture;
    /// <summary>
    /// Copy of targetTexture capped at maxSize, which is what complete returns; it is also a new
    /// texture each call.
    /// </summary>
    public Texture2D shrink;
    /// <summary>
    /// Width divided by height that the box keeps while ison is set. Locked resizing divides a
    /// width by it to get the height, or multiplies a height by it to get the width. Start sets it
    /// to 1, which makes the locked box square.
    /// </summary>
    public float widthHeight;
    /// <summary>
    /// Chooses the locked-ratio branch in Start and in every resize direction of OnDrag; when
    /// false, width and height change independently.
    /// </summary>
    public bool ison;

    /// <summary>
    /// The handle a press landed on. It is set only in OnPointerDown and read by OnDrag only while
    /// isdo is false.
    /// </summary>
    private enum Direction
    {
        up, left, down, right, leftUp, rightUp, leftDown, rightDown
    }

    void Start()
    {
        // Sizing below runs once, against the parent's rect as it is at that moment.
        rect = GetComponent<RectTransform>();
        parentTransform = transform.parent.GetComponent<RectTransform>();
        // Fixed at 1 before the locked branch reads it, so a widthHeight value set in the
        // Inspector has no effect on the starting size.
        widthHeight = 1;
        if (ison)
        {
            // Locked mode first tries half the parent's height, with the width derived from the
            // ratio, and keeps that if the width fits. For an 800x600 parent and ratio 1 this
            // gives 150 * 2 = 300 wide by 300 high, and 300 < 800, so the box starts 300x300.
            if (parentTransform.rect.height / 2 * widthHeight < parentTransform.rect.width)
            {
                rect.sizeDelta = new Vector2(parentTransform.rect.height / 2 * widthHeight, parentTransform.rect.height / 2);
            }
            else
            {
                // The ratio-based width would not fit the parent, so half the parent's width and
                // height are used instead, and the ratio is not held at start.
                rect.sizeDelta = new Vector2(parentTransform.rect.width / 2, parentTransform.rect.height / 2);
            }
        }
        else
        {
            // Free mode starts at half the parent's width and half its height: an 800x600 parent
            // gives a 400x300 box.
            rect.sizeDelta = new Vector2(parentTransform.rect.width / 2, parentTransform.rect.height / 2);
        }
    }
    //输出
    public Texture2D complete()
    {
        // Reads the image under the crop area from the RawImage two levels up, fresh on each call.
        // The texture must be CPU-readable, because setText samples it with GetPixelBilinear.
        sourceTex = parentTransform.parent.GetComponent<RawImage>().texture as Texture2D;
        // Parent size in UI units. The box's edges become fractions of these sizes, and those
        // fractions are then scaled to texture pixels.
        float wid = parentTransform.rect.width;
        float hei = parentTransform.rect.height;
        // Gives the box's left and bottom edges measured from the parent's left and bottom. Half
        // the parent size moves the origin from the parent's centre to its corner. The formula
        // takes anchoredPosition as the box's offset from that centre, and xMin/yMin as the edges
        // relative to the box's pivot. For an 800x600 parent and a 300x300 box at anchoredPosition
        // (0,0) with a centred pivot, x = 400 + 0 - 150 = 250 and y = 300 - 150 = 150.
        float x = wid / 2 + rect.anchoredPosition.x + rect.rect.xMin;
        float y = hei / 2 + rect.anchoredPosition.y + rect.rect.yMin;

        // The edge fractions are scaled by the texture height and rounded. With the numbers above
        // and a 1600x1200 texture, rows 150/600*1200 = 300 up to 450/600*1200 = 900 are chosen.
        // Texture rows count up from the bottom just as UI y does, so no flip is needed.
        int bgHeight = Mathf.RoundToInt(y / hei * sourceTex.height);
        int endHeight = Mathf.RoundToInt((y + rect.rect.height) / hei * sourceTex.height);

        // The same mapping across: columns 250/800*1600 = 500 up to 550/800*1600 = 1100.
        int bgWidth = Mathf.RoundToInt(x / wid * sourceTex.width);
        int endWidth = Mathf.RoundToInt((x + rect.rect.width) / wid * sourceTex.width);
        // End indices are exclusive in setText, so the example yields a 600x600-pixel crop.
        targetTexture = setText(sourceTex, bgHeight, endHeight, bgWidth, endWidth);
        // maxSize components are truncated to int. A 600x600 crop is within the 1024 cap on both
        // axes and comes back at the same size.
        shrink = SetPixel(targetTexture, (int)maxSize.x, (int)maxSize.y);
        return shrink;
    }
    //截图
    public Texture2D setText(Texture2D sourceTex, int bgHeight, int endHeight, int bgWidth, int endWidth)
    {
        // Output size equals the spans between begin and end indices, with the ends exclusive.
        // Both spans have to be positive for the Texture2D and the colour array to be built.
        int wid = endWidth - bgWidth;
        int hei = endHeight - bgHeight;
        // One colour per output pixel, stored row after row from the bottom, the order in which
        // Texture2D.SetPixels fills a texture.
        Color[] sourceColors = new Color[wid * hei];
        Texture2D target = new Texture2D(wid, hei);
        // i and j walk source rows and columns while m and n count output rows and columns from
        // zero. Source pixel (bgWidth, bgHeight) therefore lands at output (0, 0).
        for (int i = bgHeight, m = 0; i < endHeight; i++, m++)
        {
            for (int j = bgWidth, n = 0; j < endWidth; j++, n++)
            {
                // GetPixelBilinear takes normalised coordinates, so column j becomes j / (width -
                // 1). In a 1600-wide texture, column 0 maps to 0 and column 1599 maps to 1.0.
                float u = j * 1.0f / (sourceTex.width - 1);
                float v = i * 1.0f / (sourceTex.height - 1);
                // Row m of the output starts at index m * wid, matching the width the new texture
                // was created with.
                sourceColors[m * wid + n] = sourceTex.GetPixelBilinear(u, v);
            }
        }
        // SetPixels changes only the CPU-side copy; Apply uploads it so the texture can be drawn.
        target.SetPixels(sourceColors);
        target.Apply();
        return target;
    }
    //缩小图片
    public Texture2D SetPixel(Texture2D sourcet, int wid, int hei)
    {
        // Each axis is handled on its own: an axis longer than its limit is resampled down to the
        // limit, and a shorter one keeps its length. That gives the four branches below.
        int width = sourcet.width;
        int height = sourcet.height;
        // Source-to-limit ratios. In the shrinking branches, widthfactor * j / width reduces to j
        // / wid, so output column j samples the source at fraction j / wid of its width.
        float widthfactor = width * 1f / wid;
        float heightfactor = height * 1f / hei;
        // Every width and height combination falls into exactly one of the four branches below, so
        // both nulls are replaced before SetPixels is reached.
        Texture2D sourceTexture = null;
        Color[] sColors = null;
        // Both axes are too long. 2048x1536 with a 1024x1024 limit becomes 1024x1024, sampling u =
        // 2 * j / 2048 = j / 1024 and v = 1.5 * i / 1536 = i / 1024, so the source aspect ratio is
        // not kept.
        if (width > wid && height > hei)
        {
            sourceTexture = new Texture2D(wid, hei);
            sColors = new Color[wid * hei];
            for (int i = 0; i < hei; i++)
                for (int j = 0; j < wid; j++)
                    sColors[i * wid + j] = sourcet.GetPixelBilinear(widthfactor * j / width, heightfactor * i / height);
        }
        else if (width <= wid && height > hei)
        {
            // Only the height is too long: the width stays and the height drops to the limit, so
            // 800x2000 becomes 800x1024.
            sourceTexture = new Texture2D(width, hei);
            sColors = new Color[width * hei];
            for (int i = 0; i < hei; i++)
                for (int j = 0; j < width; j++)
                    sColors[i * width + j] = sourcet.GetPixelBilinear(j * 1f / width, heightfactor * i / height);
        }
        else if (width > wid && height <= hei)
        {
            // Only the width is too long: 3000x600 becomes 1024x600 and rows are sampled at i /
            // height.
            sourceTexture = new Texture2D(wid, height);
            sColors = new Color[wid * height];
            for (int i = 0; i < height; i++)
                for (int j = 0; j < wid; j++)
                    sColors[i * wid + j] = sourcet.GetPixelBilinear(widthfactor * j / width, i * 1f / height);
        }
        else if (width <= wid && height <= hei)
        {
            // Both axes are within the limit: the result is a resampled copy at the source size,
            // still a separate texture object.
            sourceTexture = new Texture2D(width, height);
            sColors = new Color[width * height];
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                    sColors[i * width + j] = sourcet.GetPixelBilinear(j * 1f / width, i * 1f / height);
        }
        // Apply uploads the resampled pixels before the texture is returned.
        sourceTexture.SetPixels(sColors);
        sourceTexture.Apply();
        return sourceTexture;
    }

    /// <summary>
    /// The event system calls this for each pointer movement during a drag. Every new size and
    /// position is built from the OnPointerDown snapshots plus the pointer's total movement since
    /// the press, not from the previous frame. A frame rejected by an early return therefore leaves
    /// the box exactly as the last accepted frame drew it.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        // isdo stays true unless OnPointerDown found the press on an edge or corner band. A press
        // in the interior, or exactly on a band's border, therefore moves the whole box.
        if (isdo) //裁剪整体拖动
        {
            if (parentTransform == null) return;
            Vector2 localPointerPosition;
            // The conversion returns false when the screen point cannot be projected onto the
            // parent's plane; that frame is then skipped without moving the box.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
                parentTransform, eventData.position, eventData.pressEventCamera, out localPointerPosition))
            {
                // The box moves by the pointer's displacement since the press, so the grabbed spot
                // stays under the pointer. Pressing at (10, 20) and dragging to (60, 5) adds (50,
                // -15) to the start position.
                Vector3 Offset = localPointerPosition - originalLocalPointerPosition;
                // Offset converts from Vector2 with z = 0, so the box keeps its original z.
                rect.localPosition = originalPanelLocalPosition + Offset;
            }
        }
        else//裁剪边角拖动
        {
            // Resize mode reads Input.mousePosition, the same source outposition was taken from at
            // press, so both points are in one frame of reference.
            Vector2 localPointerPosition;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    parentTransform, Input.mousePosition, eventData.pressEventCamera, out localPointerPosition))
            {
                // offset is the total movement since the press. Each direction adds its x or y to
                // the snapshot size, or subtracts it.
                Vector2 offset = localPointerPosition - outposition;
                if (direction == Direction.right)
                {
                    // Locked: the height follows width / widthHeight and the centre moves only in
                    // x, so the box grows equally up and down about its middle.
                    if (ison)
                    {
                        // These three tests reject the frame when the new width or the derived
                        // height would drop below minValue (180 with the defaults), or when the
                        // height would exceed the parent's height.
                        if (originalPanelRect.width + offset.x < minValue)
                        {
                            return;
                        }
                        if ((originalPanelRect.width + offset.x) / widthHeight < minValue)
                        {
                            return;
                        }
                        if ((originalPanelRect.width + offset.x) / widthHeight > parentTransform.rect.height)
                        {
                            return;
                        }
                        // MaxOffset.x is the distance from the press point to the right edge, so
                        // this sum is where that edge would be. Once it reaches the parent's right
                        // side, the width is pinned instead of following the pointer.
                        if (localPointerPosition.x + MaxOffset.x >= parentTransform.rect.xMax)
                        {
                            // xMax - outposition.x - MaxOffset.x is the gap between the press-time
                            // right edge and the parent's right side, which is the most the box
                            // may grow.
                            if ((originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)) * 1f / widthHeight > parentTransform.rect.height)
                            {
                                return;
                            }
                            // Take a parent from x = -400 to 400 and a 300-wide box centred at 0,
                            // pressed at x = 145, so MaxOffset.x = 5. Dragging to 500 gives growth
                            // 400 - 145 - 5 = 250, width 550 and centre 125, putting the edges at
                            // -150 and 400.
                            rect.sizeDelta = new Vector2(originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x), (originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)) * 1f / widthHeight);
                            // Half the growth goes to the centre, so the left edge keeps its
                            // place.
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMax - outposition.x - MaxOffset.x) * 1f / 2f, rect.localPosition.y);
                        }
                        else
                        {
                            // Pointer still inside: the width follows offset.x and the centre
                            // moves by half of it. An offset of +40 gives +40 width and +20
                            // centre, leaving the left edge fixed.
                            rect.sizeDelta = new Vector2(originalPanelRect.width + offset.x, (originalPanelRect.width + offset.x) / widthHeight);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, rect.localPosition.y);
                        }
                    }
                    else
                    {
                        // Free mode checks only the minimum width; the height is copied from the
                        // current rect.
                        if (originalPanelRect.width + offset.x < minValue)
                        {
                            return;
                        }
                        if (localPointerPosition.x + MaxOffset.x >= parentTransform.rect.xMax)
                        {
                            // Same pinning to the parent's right side as in the locked case, with
                            // the height left alone.
                            rect.sizeDelta = new Vector2(originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x), rect.rect.height);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMax - outposition.x - MaxOffset.x) * 1f / 2f, rect.localPosition.y);
                        }
                        else
                        {
                            rect.sizeDelta = new Vector2(originalPanelRect.width + offset.x, rect.rect.height);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, rect.localPosition.y);
                        }
                    }
                }
                else if (direction == Direction.up)
                {
                    // Locked: the width follows height * widthHeight while the centre's x stays,
                    // so the box widens equally to both sides.
                    if (ison)
                    {
                        // The frame is rejected when either side would go under minValue, or when
                        // the derived width would pass the parent's width.
                        if ((originalPanelRect.height + offset.y) * widthHeight < minValue)
                        {
                            return;
                        }
                        if (originalPanelRect.height + offset.y < minValue)
                        {
                            return;
                        }
                        if ((originalPanelRect.height + offset.y) * widthHeight > parentTransform.rect.width)
                        {
                            return;
                        }
                        // MaxOffset.y is the distance from the press point to the top edge. Once
                        // the pointer carries that edge to yMax, the height is limited to the gap
                        // between the press-time top edge and the parent's top.
                        if (localPointerPosition.y + MaxOffset.y >= parentTransform.rect.yMax)
                        {
                            if ((originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)) * widthHeight >= parentTransform.rect.width)
                            {
                                return;
                            }
                            rect.sizeDelta = new Vector2((originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)) * widthHeight, originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y));
                            rect.localPosition = new Vector2(rect.localPosition.x, originalLocalPointerPosition.y + (parentTransform.rect.yMax - outposition.y - MaxOffset.y) * 1f / 2f);
                        }
                        else
                        {
                            // Free growth: the height follows offset.y and the centre rises by
                            // half of it, so the bottom edge stays put.
                            rect.sizeDelta = new Vector2((originalPanelRect.height + offset.y) * widthHeight, originalPanelRect.height + offset.y);
                            rect.localPosition = new Vector2(rect.localPosition.x, originalPanelLocalPosition.y + offset.y / 2);
                        }
                    }
                    else
                    {
                        // Only the minimum height is checked here; the width is copied from the
                        // current rect.
                        if (originalPanelRect.height + offset.y < minValue)
                        {
                            return;
                        }
                        if (localPointerPosition.y + MaxOffset.y >= parentTransform.rect.yMax)
                        {
                            rect.sizeDelta = new Vector2(rect.rect.width, originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y));
                            rect.localPosition = new Vector2(rect.localPosition.x, originalLocalPointerPosition.y + (parentTransform.rect.yMax - outposition.y - MaxOffset.y) * 1f / 2f);
                        }
                        else
                        {
                            rect.sizeDelta = new Vector2(rect.rect.width, originalPanelRect.height + offset.y);
                            rect.localPosition = new Vector2(rect.localPosition.x, originalPanelLocalPosition.y + offset.y / 2);
                        }
                    }

                }
                else if (direction == Direction.left)
                {
                    // Dragging left makes offset.x negative, so width - offset.x enlarges the box.
                    // Moving the centre by offset.x / 2 keeps the right edge fixed.
                    if (ison)
                    {
                        // The same three rejections as the right handle, applied to the leftward
                        // width and its derived height.
                        if (originalPanelRect.width - offset.x < minValue)
                        {
                            return;
                        }
                        if ((originalPanelRect.width - offset.x) / widthHeight < minValue)
                        {
                            return;
                        }
                        if ((originalPanelRect.width - offset.x) / widthHeight > parentTransform.rect.height)
                        {
                            return;
                        }
                        // MinOffset.x is the negative distance from the press point to the left
                        // edge, so this sum is where that edge would be. Past xMin, the width is
                        // pinned.
                        if (localPointerPosition.x + MinOffset.x < parentTransform.rect.xMin)
                        {
                            if ((originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x)) * 1f / widthHeight > parentTransform.rect.height)
                            {
                                return;
                            }
                            // -xMin + outposition.x + MinOffset.x is how far the press-time left
                            // edge sat from the parent's left side. With that edge at -150 and
                            // xMin at -400, the box gains 250 width and the centre moves by -125,
                            // so the right edge stays at 150.
                            rect.sizeDelta = new Vector2(originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x), (originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x)) * 1f / widthHeight);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMin - outposition.x - MinOffset.x) * 1f / 2f, rect.localPosition.y);
                        }
                        else
                        {
                            rect.sizeDelta = new Vector2(originalPanelRect.width - offset.x, (originalPanelRect.width - offset.x) / widthHeight);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, rect.localPosition.y);
                        }
                    }
                    else
                    {
                        // Free mode checks only the minimum width while growing or shrinking
                        // leftward.
                        if (originalPanelRect.width - offset.x < minValue)
                        {
                            return;
                        }
                        if (localPointerPosition.x + MinOffset.x < parentTransform.rect.xMin)
                        {
                            // Same pinning to xMin as in the locked case, with the height kept
                            // from the current rect.
                            rect.sizeDelta = new Vector2(originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x), rect.rect.height);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMin - outposition.x - MinOffset.x) * 1f / 2f, rect.localPosition.y);
                        }
                        else
                        {
                            rect.sizeDelta = new Vector2(originalPanelRect.width - offset.x, rect.rect.height);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, rect.localPosition.y);
                        }
                    }

                }
                else if (direction == Direction.down)
                {
                    // Dragging down makes offset.y negative, so height - offset.y grows the box.
                    // The width follows from the ratio, and the centre moves by offset.y / 2 so
                    // the top edge stays.
                    if (ison)
                    {
                        if ((originalPanelRect.height - offset.y) * widthHeight < minValue)
                        {
                            return;
                        }
                        if (originalPanelRect.height - offset.y < minValue)
                        {
                            return;
                        }
                        if ((originalPanelRect.height - offset.y) * widthHeight > parentTransform.rect.width)
                        {
                            return;
                        }
                        // MinOffset.y is the distance from the press point to the bottom edge.
                        // Past yMin, the height grows only by the gap between the press-time
                        // bottom edge and the parent's bottom.
                        if (localPointerPosition.y + MinOffset.y < parentTransform.rect.yMin)
                        {
                            if ((originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)) * widthHeight > parentTransform.rect.width)
                            {
                                return;
                            }
                            // yMin - outposition.y - MinOffset.y is the parent's bottom minus the
                            // box's bottom, which is negative. Subtracting it adds that gap to the
                            // height, and the centre moves down by half of it.
                            rect.sizeDelta = new Vector2((originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)) * widthHeight, originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y));
                            rect.localPosition = new Vector3(rect.localPosition.x, originalPanelLocalPosition.y + (parentTransform.rect.yMin - outposition.y - MinOffset.y) * 1f / 2f);
                        }
                        else
                        {
                            rect.sizeDelta = new Vector2((originalPanelRect.height - offset.y) * widthHeight, originalPanelRect.height - offset.y);
                            rect.localPosition = new Vector2(rect.localPosition.x, originalPanelLocalPosition.y + offset.y / 2);
                        }
                    }
                    else
                    {
                        // Free mode checks only the minimum height; the width is copied from the
                        // current rect.
                        if (originalPanelRect.height - offset.y < minValue)
                        {
                            return;
                        }
                        if (localPointerPosition.y + MinOffset.y < parentTransform.rect.yMin)
                        {
                            // Height pinned to reach yMin with the top edge unmoved, width
                            // unchanged.
                            rect.sizeDelta = new Vector2(rect.rect.width, originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y));
                            rect.localPosition = new Vector3(rect.localPosition.x, originalPanelLocalPosition.y + (parentTransform.rect.yMin - outposition.y - MinOffset.y) * 1f / 2f);
                        }
                        else
                        {
                            rect.sizeDelta = new Vector2(rect.rect.width, originalPanelRect.height - offset.y);
                            rect.localPosition = new Vector2(rect.localPosition.x, originalPanelLocalPosition.y + offset.y / 2);
                        }
                    }

                }
                else if (direction == Direction.rightUp)
                {
                    // A locked corner follows whichever axis has moved further since the press and
                    // derives the other side from the ratio. When both movements are equal, the
                    // vertical branch is taken.
                    if (ison)
                    {
                        if (Mathf.Abs(offset.x) > Mathf.Abs(offset.y))
                        {
                            if (originalPanelRect.width + offset.x < minValue)
                            {
                                return;
                            }
                            if ((originalPanelRect.width + offset.x) / widthHeight < minValue)
                            {
                                return;
                            }
                            if ((originalPanelRect.width + offset.x) / widthHeight > parentTransform.rect.height)
                            {
                                return;
                            }
                            if (localPointerPosition.x + MaxOffset.x > parentTransform.rect.xMax)
                            {
                                if ((originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)) * 1f / widthHeight >= parentTransform.rect.height)
                                {
                                    return;
                                }
                                rect.sizeDelta = new Vector2(originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x), (originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)) * 1f / widthHeight);
                                // f is the height change caused by the pinned width. Moving the
                                // centre up by f / 2 keeps the bottom edge in place, while x moves
                                // by half the width change so the left edge stays.
                                float f = (originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)) * 1f / widthHeight - originalPanelRect.height;
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMax - outposition.x - MaxOffset.x) * 1f / 2f, originalPanelLocalPosition.y + f * 1f / 2f);
                            }
                            else
                            {
                                rect.sizeDelta = new Vector2(originalPanelRect.width + offset.x, (originalPanelRect.width + offset.x) / widthHeight);
                                // With ratio 1, a 300x300 box and offset.x = 60, the size becomes
                                // 360x360, f = 60 and the centre moves by (+30, +30), keeping the
                                // bottom-left corner fixed.
                                float f = (originalPanelRect.width + offset.x) / widthHeight - originalPanelRect.height;
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, originalPanelLocalPosition.y + f * 1f / 2);
                            }
                        }
                        else
                        {
                            // Vertical branch: the height follows offset.y, and the width follows
                            // from the ratio.
                            if ((originalPanelRect.height + offset.y) * widthHeight < minValue)
                            {
                                return;
                            }
                            if (originalPanelRect.height + offset.y < minValue)
                            {
                                return;
                            }
                            if (localPointerPosition.y + MaxOffset.y > parentTransform.rect.yMax)
                            {
                                if ((originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)) * widthHeight >= parentTransform.rect.width)
                                {
                                    return;
                                }
                                rect.sizeDelta = new Vector2((originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)) * widthHeight, originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y));
                                float f = (originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)) * widthHeight - originalPanelRect.width;
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x + f * 1f / 2f, originalLocalPointerPosition.y + (parentTransform.rect.yMax - outposition.y - MaxOffset.y) * 1f / 2f);
                            }
                            else
                            {
                                rect.sizeDelta = new Vector2((originalPanelRect.height + offset.y) * widthHeight, originalPanelRect.height + offset.y);
                                // f is the width change here. Adding f / 2 to x and offset.y / 2
                                // to y keeps the bottom-left corner fixed.
                                float f = (originalPanelRect.height + offset.y) * widthHeight - originalPanelRect.width;
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x + f * 1f / 2f, originalPanelLocalPosition.y + offset.y / 2);
                            }
                        }

                    }
                    else
                    {
                        // Free corner: width and height follow their own offsets, and each must
                        // stay at minValue or more.
                        if (originalPanelRect.width + offset.x < minValue)
                        {
                            return;
                        }
                        if (originalPanelRect.height + offset.y < minValue)
                        {
                            return;
                        }
                        // Top side reached: the height is pinned to the parent's top, and the
                        // width takes the smaller of the pointer-driven width and the width that
                        // reaches the right side.
                        if (localPointerPosition.y + MaxOffset.y > parentTransform.rect.yMax)
                        {
                            if (originalPanelRect.width + offset.x > (originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)))
                            {
                                rect.sizeDelta = new Vector2((originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)), (originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)));
                            }
                            else
                            {
                                rect.sizeDelta = new Vector2(originalPanelRect.width + offset.x, (originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)));
                            }
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, originalLocalPointerPosition.y + (parentTransform.rect.yMax - outposition.y - MaxOffset.y) * 1f / 2f);
                        }
                        else if (localPointerPosition.x + MaxOffset.x > parentTransform.rect.xMax)
                        {
                            // Only the right side reached: the width is pinned to xMax while the
                            // height follows the pointer.
                            rect.sizeDelta = new Vector2(originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x), originalPanelRect.height + offset.y);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMax - outposition.x - MaxOffset.x) * 1f / 2f, originalPanelLocalPosition.y + offset.y / 2);
                        }
                        else
                        {
                            // Neither side reached: both sides follow the pointer and the centre
                            // moves by half of each offset, so the bottom-left corner stays where
                            // it was.
                            rect.sizeDelta = new Vector2(originalPanelRect.width + offset.x, originalPanelRect.height + offset.y);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, originalPanelLocalPosition.y + offset.y / 2);
                        }

                    }
                }
                else if (direction == Direction.leftUp)
                {
                    // Horizontal branch mirrors rightUp using width - offset.x. The centre moves
                    // by offset.x / 2 in x and up by f / 2, so the bottom-right corner stays.
                    if (ison)
                    {
                        if (Mathf.Abs(offset.x) > Mathf.Abs(offset.y))
                        {
                            if (originalPanelRect.width - offset.x < minValue)
                            {
                                return;
                            }
                            if ((originalPanelRect.width - offset.x) / widthHeight < minValue)
                            {
                                return;
                            }
                            if ((originalPanelRect.width - offset.x) / widthHeight >= parentTransform.rect.height)
                            {
                                return;
                            }
                            if (localPointerPosition.x + MinOffset.x < parentTransform.rect.xMin)
                            {
                                if ((originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x)) * 1f / widthHeight > parentTransform.rect.height)
                                {
                                    return;
                                }
                                rect.sizeDelta = new Vector2(originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x), (originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x)) * 1f / widthHeight);
                                float f = (originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x)) * 1f / widthHeight - originalPanelRect.height;
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMin - outposition.x - MinOffset.x) * 1f / 2f, originalPanelLocalPosition.y + f * 1f / 2);
                            }
                            else
                            {
                                // With ratio 1, a 300x300 box and offset.x = -60 gives 360x360 and
                                // f = 60, so the centre moves by (-30, +30).
                                rect.sizeDelta = new Vector2(originalPanelRect.width - offset.x, (originalPanelRect.width - offset.x) / widthHeight);
                                float f = (originalPanelRect.width - offset.x) / widthHeight - originalPanelRect.height;
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, originalPanelLocalPosition.y + f * 1f / 2);
                            }
                        }
                        else
                        {
                            // Vertical branch: growth here extends to the left, so the width
                            // change f is taken off the centre's x, while the centre rises by
                            // offset.y / 2.
                            if ((originalPanelRect.height + offset.y) * widthHeight < minValue)
                            {
                                return;
                            }
                            if (originalPanelRect.height + offset.y < minValue)
                            {
                                return;
                            }
                            if ((originalPanelRect.height + offset.y) * widthHeight >= parentTransform.rect.width)
                            {
                                return;
                            }
                            if (localPointerPosition.y + MaxOffset.y > parentTransform.rect.yMax)
                            {
                                if ((originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)) * widthHeight >= parentTransform.rect.width)
                                {
                                    return;
                                }
                                rect.sizeDelta = new Vector2((originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)) * widthHeight, originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y));
                                float f = (originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)) * widthHeight - originalPanelRect.width;
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x - f * 1f / 2f, originalLocalPointerPosition.y + (parentTransform.rect.yMax - outposition.y - MaxOffset.y) * 1f / 2);
                            }
                            else
                            {
                                rect.sizeDelta = new Vector2((originalPanelRect.height + offset.y) * widthHeight, originalPanelRect.height + offset.y);
                                float f = (originalPanelRect.height + offset.y) * widthHeight - originalPanelRect.width;
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x - f * 1f / 2f, originalPanelLocalPosition.y + offset.y / 2);
                            }
                        }

                    }
                    else
                    {
                        // Free leftUp: the width is width - offset.x and the height is height +
                        // offset.y, each at least minValue; the bottom-right corner is the fixed
                        // point.
                        if (originalPanelRect.width - offset.x < minValue)
                        {
                            return;
                        }
                        if (originalPanelRect.height + offset.y < minValue)
                        {
                            return;
                        }
                        // Left side reached: the width is pinned to xMin, and the height is the
                        // smaller of the pointer-driven height and the height that reaches yMax.
                        if (localPointerPosition.x + MinOffset.x < parentTransform.rect.xMin)
                        {
                            if (originalPanelRect.height + offset.y > originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y))
                            {
                                rect.sizeDelta = new Vector2((originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x)), (originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)));
                            }
                            else
                            {
                                rect.sizeDelta = new Vector2((originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x)), (originalPanelRect.height + offset.y));
                            }
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMin - outposition.x - MinOffset.x) * 1f / 2f, originalPanelLocalPosition.y + offset.y / 2);
                        }
                        else if (localPointerPosition.y + MaxOffset.y >= parentTransform.rect.yMax)
                        {
                            // Only the top reached: the height is pinned to yMax while the width
                            // follows the pointer.
                            rect.sizeDelta = new Vector2(originalPanelRect.width - offset.x, (originalPanelRect.height + (parentTransform.rect.yMax - outposition.y - MaxOffset.y)));
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, originalLocalPointerPosition.y + (parentTransform.rect.yMax - outposition.y - MaxOffset.y) * 1f / 2f);
                        }
                        else
                        {
                            // Neither side reached: both sides follow the pointer, and shifting
                            // the centre by half of each offset keeps the bottom-right corner in
                            // place.
                            rect.sizeDelta = new Vector2(originalPanelRect.width - offset.x, originalPanelRect.height + offset.y);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, originalPanelLocalPosition.y + offset.y / 2);
                        }
                    }
                }
                else if (direction == Direction.rightDown)
                {
                    // Mirrors rightUp, but downward. In the horizontal branch the centre drops by
                    // f / 2 so the top edge stays. In the vertical branch, height - offset.y grows
                    // as the pointer moves down.
                    if (ison)
                    {
                        if (Mathf.Abs(offset.x) > Mathf.Abs(offset.y))
                        {
                            if (originalPanelRect.width + offset.x < minValue)
                            {
                                return;
                            }
                            if ((originalPanelRect.width + offset.x) / widthHeight < minValue)
                            {
                                return;
                            }
                            if ((originalPanelRect.width + offset.x) / widthHeight > parentTransform.rect.height)
                            {
                                return;
                            }
                            if (localPointerPosition.x + MaxOffset.x >= parentTransform.rect.xMax)
                            {
                                if ((originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)) * 1f / widthHeight > parentTransform.rect.height)
                                {
                                    return;
                                }
                                rect.sizeDelta = new Vector2(originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x), (originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)) * 1f / widthHeight);
                                float f = (originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)) * 1f / widthHeight - originalPanelRect.height;
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMax - outposition.x - MaxOffset.x) * 1f / 2f, originalPanelLocalPosition.y - f * 1f / 2);
                            }
                            else
                            {
                                rect.sizeDelta = new Vector2(originalPanelRect.width + offset.x, (originalPanelRect.width + offset.x) / widthHeight);
                                float f = (originalPanelRect.width + offset.x) / widthHeight - originalPanelRect.height;
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, originalPanelLocalPosition.y - f * 1f / 2);
                            }
                        }
                        else
                        {
                            if ((originalPanelRect.height - offset.y) * widthHeight < minValue)
                            {
                                return;
                            }
                            if (originalPanelRect.height - offset.y < minValue)
                            {
                                return;
                            }
                            if ((originalPanelRect.height - offset.y) * widthHeight > parentTransform.rect.width)
                            {
                                return;
                            }
                            if (localPointerPosition.y + MinOffset.y < parentTransform.rect.yMin)
                            {
                                if ((originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)) * widthHeight > parentTransform.rect.width)
                                {
                                    return;
                                }
                                rect.sizeDelta = new Vector2((originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)) * widthHeight, originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y));
                                float f = (originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)) * widthHeight - originalPanelRect.width;
                                // Adding f / 2 to x keeps the left edge fixed, and the negative y
                                // term moves the centre down so the top edge stays.
                                rect.localPosition = new Vector3(originalPanelLocalPosition.x + f / 2, originalPanelLocalPosition.y + (parentTransform.rect.yMin - outposition.y - MinOffset.y) * 1f / 2f);
                            }
                            else
                            {
                                rect.sizeDelta = new Vector2((originalPanelRect.height - offset.y) * widthHeight, originalPanelRect.height - offset.y);
                                float f = (originalPanelRect.height - offset.y) * widthHeight - originalPanelRect.width;
                                // offset.y is negative when dragging down, so adding half of it
                                // lowers the centre by the same amount the bottom edge moves.
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x + f / 2, originalPanelLocalPosition.y + offset.y / 2);
                            }
                        }
                    }
                    else
                    {
                        // Free rightDown keeps the top-left corner fixed; width + offset.x and
                        // height - offset.y must each stay at minValue or more.
                        if (originalPanelRect.width + offset.x < minValue)
                        {
                            return;
                        }
                        if (originalPanelRect.height - offset.y < minValue)
                        {
                            return;
                        }
                        // Right side reached: the width is pinned to xMax, and the height is the
                        // smaller of the pointer-driven height and the height that reaches yMin.
                        if (localPointerPosition.x + MaxOffset.x >= parentTransform.rect.xMax)
                        {
                            if (originalPanelRect.height - offset.y > originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y))
                            {
                                rect.sizeDelta = new Vector2((originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)), (originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)));
                            }
                            else
                            {
                                rect.sizeDelta = new Vector2((originalPanelRect.width + (parentTransform.rect.xMax - outposition.x - MaxOffset.x)), originalPanelRect.height - offset.y);
                            }
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMax - outposition.x - MaxOffset.x) * 1f / 2f, originalPanelLocalPosition.y + offset.y / 2);
                        }
                        else if (localPointerPosition.y + MinOffset.y <= parentTransform.rect.yMin)
                        {
                            // Only the bottom reached: the height is pinned to yMin while the
                            // width follows the pointer.
                            rect.sizeDelta = new Vector2(originalPanelRect.width + offset.x, (originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)));
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, originalPanelLocalPosition.y + (parentTransform.rect.yMin - outposition.y - MinOffset.y) * 1f / 2f);
                        }
                        else
                        {
                            rect.sizeDelta = new Vector2(originalPanelRect.width + offset.x, originalPanelRect.height - offset.y);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, originalPanelLocalPosition.y + offset.y / 2);
                        }

                    }
                }
                else if (direction == Direction.leftDown)
                {
                    // Bottom-left handle: width - offset.x and height - offset.y. The branches
                    // that are not pinned keep the top-right corner fixed.
                    if (ison)
                    {
                        if (Mathf.Abs(offset.x) > Mathf.Abs(offset.y))
                        {
                            if (originalPanelRect.width - offset.x < minValue)
                            {
                                return;
                            }
                            if ((originalPanelRect.width - offset.x) / widthHeight < minValue)
                            {
                                return;
                            }
                            if ((originalPanelRect.width - offset.x) / widthHeight > parentTransform.rect.height)
                            {
                                return;
                            }
                            if (localPointerPosition.x + MinOffset.x < parentTransform.rect.xMin)
                            {
                                if ((originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x)) * 1f / widthHeight > parentTransform.rect.height)
                                {
                                    return;
                                }
                                rect.sizeDelta = new Vector2(originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x), (originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x)) * 1f / widthHeight);
                                float f = (originalPanelRect.width - offset.x) / widthHeight - originalPanelRect.height;
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMin - outposition.x - MinOffset.x) * 1f / 2f, originalPanelLocalPosition.y - f / 2);
                            }
                            else
                            {
                                rect.sizeDelta = new Vector2(originalPanelRect.width - offset.x, (originalPanelRect.width - offset.x) / widthHeight);
                                float f = (originalPanelRect.width - offset.x) / widthHeight - originalPanelRect.height;
                                // The x term keeps the right edge, and subtracting f / 2 from y
                                // keeps the top edge as the box gains height.
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, originalPanelLocalPosition.y - f / 2);
                            }
                        }
                        else
                        {
                            if ((originalPanelRect.height - offset.y) * widthHeight < minValue)
                            {
                                return;
                            }
                            if (originalPanelRect.height - offset.y < minValue)
                            {
                                return;
                            }
                            if ((originalPanelRect.height - offset.y) * widthHeight > parentTransform.rect.width)
                            {
                                return;
                            }
                            if (localPointerPosition.y + MinOffset.y < parentTransform.rect.yMin)
                            {
                                if ((originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)) * widthHeight > parentTransform.rect.width)
                                {
                                    return;
                                }
                                rect.sizeDelta = new Vector2((originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)) * widthHeight, originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y));
                                float f = (originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)) * widthHeight - originalPanelRect.width;
                                rect.localPosition = new Vector3(originalPanelLocalPosition.x - f / 2, originalPanelLocalPosition.y + (parentTransform.rect.yMin - outposition.y - MinOffset.y) * 1f / 2f);
                            }
                            else
                            {
                                rect.sizeDelta = new Vector2((originalPanelRect.height - offset.y) * widthHeight, originalPanelRect.height - offset.y);
                                float f = (originalPanelRect.height - offset.y) * widthHeight - originalPanelRect.width;
                                // f is the width change. Taking f / 2 off x keeps the right edge,
                                // and offset.y / 2 keeps the top edge.
                                rect.localPosition = new Vector2(originalPanelLocalPosition.x - f / 2, originalPanelLocalPosition.y + offset.y / 2);
                            }
                        }
                    }
                    else
                    {
                        // Free leftDown keeps the top-right corner fixed; both sides must stay at
                        // minValue or more.
                        if (originalPanelRect.width - offset.x < minValue)
                        {
                            return;
                        }
                        if (originalPanelRect.height - offset.y < minValue)
                        {
                            return;
                        }
                        // Left side reached, and unlike the locked branches this also fires
                        // exactly on xMin. The width is pinned, and the height is the smaller of
                        // the pointer-driven value and the value that reaches yMin.
                        if (localPointerPosition.x + MinOffset.x <= parentTransform.rect.xMin)
                        {
                            if (originalPanelRect.height - offset.y > originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y))
                            {
                                rect.sizeDelta = new Vector2((originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x)), (originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)));
                            }
                            else
                            {
                                rect.sizeDelta = new Vector2((originalPanelRect.width + (-parentTransform.rect.xMin + outposition.x + MinOffset.x)), originalPanelRect.height - offset.y);
                            }
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + (parentTransform.rect.xMin - outposition.x - MinOffset.x) * 1f / 2f, originalPanelLocalPosition.y + offset.y / 2);
                        }
                        else if (localPointerPosition.y + MinOffset.y <= parentTransform.rect.yMin)
                        {
                            // Only the bottom reached: the height is pinned to yMin while the
                            // width follows the pointer.
                            rect.sizeDelta = new Vector2((originalPanelRect.width - offset.x), (originalPanelRect.height - (parentTransform.rect.yMin - outposition.y - MinOffset.y)));
                            rect.localPosition = new Vector3(originalPanelLocalPosition.x + offset.x / 2, originalPanelLocalPosition.y + (parentTransform.rect.yMin - outposition.y - MinOffset.y) * 1f / 2f);
                        }
                        else
                        {
                            rect.sizeDelta = new Vector2(originalPanelRect.width - offset.x, originalPanelRect.height - offset.y);
                            rect.localPosition = new Vector2(originalPanelLocalPosition.x + offset.x / 2, originalPanelLocalPosition.y + offset.y / 2);
                        }

                    }
                }
            }
        }
        // Runs after both move and resize, so the centre is pulled back within the parent. Frames
        // that returned early skip it, but they changed nothing.
        ClampToWindow();
    }

    /// <summary>
    /// Press point in parent local space, taken from Input.mousePosition. Resize offsets and the
    /// pinned-edge gaps are measured from it.
    /// </summary>
    Vector2 outposition;
    /// <summary>
    /// Handle hit at press time. It keeps its old value when a press starts a move, but OnDrag
    /// reads it only while isdo is false.
    /// </summary>
    Direction direction;
    /// <summary>
    /// Vector from the press point to the box's right/top corner. Adding it to the pointer gives
    /// where the right or top edge would be.
    /// </summary>
    Vector2 MaxOffset;
    /// <summary>
    /// Vector from the press point to the box's left/bottom corner, negative in both parts whenever
    /// the press is inside the box.
    /// </summary>
    Vector2 MinOffset;
    /// <summary>
    /// The box's rect at press time; resized sizes start from this snapshot, not from the live
    /// rect.
    /// </summary>
    Rect originalPanelRect;
    /// <summary>
    /// Smallest side allowed while resizing, recomputed on each press as index * inScale.
    /// </summary>
    float minValue;
    /// <summary>
    /// Thickness in UI units of the edge and corner grab bands, measured inward from the box's
    /// border.
    /// </summary>
    float index = 30;
    /// <summary>
    /// Multiplier that turns the band thickness into the minimum side length.
    /// </summary>
    float inScale = 6;
    /// <summary>
    /// true means a drag moves the whole box. OnPointerDown clears it when a band is hit, and
    /// OnPointerUp sets it back.
    /// </summary>
    bool isdo = true;
    /// <summary>
    /// Captures every value OnDrag needs for this gesture. The event system delivers pointer down
    /// before drag, so each gesture's drag frames work from its own press.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        // Box corners relative to its pivot, read before anything changes; the band tests and both
        // offset vectors use them.
        Vector2 max = rect.rect.max;
        Vector2 min = rect.rect.min;
        originalPanelLocalPosition = rect.localPosition;
        originalPanelRect = rect.rect;
        // 30 * 6 = 180 with the default values.
        minValue = index * inScale;
        //图片原位置
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            parentTransform, eventData.position, eventData.pressEventCamera, out originalLocalPointerPosition);
        //点击位置
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            parentTransform, Input.mousePosition, eventData.pressEventCamera, out outposition);
        //中心点Offset
        Vector2 Offset = outposition - rect.anchoredPosition;
        //最大区域Offset中心点
        MaxOffset = max - Offset;
        // A 300x300 box with a centred pivot pressed at Offset (140, 0) gives MaxOffset = (10,
        // 150) and MinOffset = (-290, -150).
        MinOffset = min - Offset;
        //右
        if (max.x - index < (Offset.x) && (Offset.x) < max.x && (Offset.y) < max.y - index && min.y + index < (Offset.y))
        {
            // Right band: within index of the right edge, but outside the top and bottom corner
            // squares. With the 300x300 box, Offset (140, 0) lands here because 120 < 140 < 150
            // and -120 < 0 < 120.
            direction = Direction.right;
            // A band hit switches this gesture to resizing. A press in the interior, or exactly on
            // a band border, matches no test and leaves isdo as OnPointerUp left it, true.
            isdo = false;
        }
        //上
        else if (min.x + index < (Offset.x) && max.y - index < (Offset.y) && (Offset.x) < max.x - index && (Offset.y) < max.y)
        {
            // Top band: the inner x range leaves out both top corner squares.
            direction = Direction.up;
            isdo = false;
        }
        //左
        else if (min.x < (Offset.x) && min.y + index < (Offset.y) && (Offset.y) < max.y - index && (Offset.x) < min.x + index)
        {
            // Left band: within index of the left edge, with y kept between the corner squares.
            direction = Direction.left;
            isdo = false;
        }
        //下
        else if (min.x + index < (Offset.x) && min.y < (Offset.y) && (Offset.x) < max.x - index && (Offset.y) < min.y + index)
        {
            // Bottom band: within index of the bottom edge, with x kept between the corner
            // squares.
            direction = Direction.down;
            isdo = false;
        }
        //右上
        else if (max.x - index < (Offset.x) && max.y - index < (Offset.y) && (Offset.y) < max.y && (Offset.x) < max.x)
        {
            // The edge tests leave out the corner squares and the corner squares do not overlap,
            // so the order of the tests does not change the result. Offset (140, 140) fails all
            // four edge tests and matches here.
            direction = Direction.rightUp;
            isdo = false;
        }
        //左上
        else if ((Offset.x) < min.x + index && max.y - index < (Offset.y) && (Offset.y) < max.y && min.x < (Offset.x))
        {
            // Top-left square: index by index units at the box's top-left corner.
            direction = Direction.leftUp;
            isdo = false;
        }
        //左下
        else if (min.x < (Offset.x) && min.y < (Offset.y) && (Offset.x) < min.x + index && (Offset.y) < min.y + index)
        {
            // Bottom-left square at the box's min corner.
            direction = Direction.leftDown;
            isdo = false;
        }
        //右下
        else if (max.x - index < (Offset.x) && (Offset.x) < max.x && min.y < (Offset.y) && (Offset.y) < min.y + index)
        {
            // Bottom-right square: the last test, so a press outside every band leaves direction
            // and isdo untouched.
            direction = Direction.rightDown;
            isdo = false;
        }
    }

    #region //裁剪范围控制
    /// <summary>
    /// Limits only the centre position, never the size. With a parent from x = -400 to 400 and a
    /// box from -150 to 150 around its pivot, the centre x is held between -250 and 250.
    /// </summary>
    private void ClampToWindow()
    {
        Vector3 pos = rect.localPosition;
        // Parent min minus box min is the lowest centre value at which the box's left and bottom
        // edges stay inside; the max line gives the matching upper bound.
        Vector3 minPosition = parentTransform.rect.min - rect.rect.min;
        Vector3 maxPosition = parentTransform.rect.max - rect.rect.max;
        pos.x = Mathf.Clamp(rect.localPosition.x, minPosition.x, maxPosition.x);
        pos.y = Mathf.Clamp(rect.localPosition.y, minPosition.y, maxPosition.y);
        // pos was copied from localPosition, so z keeps its current value while x and y are
        // clamped.
        rect.localPosition = pos;
    }
    #endregion
    /// <summary>
    /// Ends a resize gesture, so the next press moves the box unless it lands on a band.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isdo)
        {
            isdo = true;
        }
    }
}
