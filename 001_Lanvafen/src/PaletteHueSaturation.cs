/*
 * Draws a hue/saturation plane as a 10×10 grid of coloured quads. Hue runs from 0 to 359 along the
 * width and saturation from 0 to 1 along the height, all at the brightness taken from the
 * graphic's own colour. Changing `color` makes the UI rebuild the mesh, which re-reads the
 * brightness in OnPopulateMesh.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 色相、饱和度调色板
/// </summary>
public class PaletteHueSaturation : MaskableGraphic
{
    private HSBColor hsb;
    UIVertex[] verts = new UIVertex[4];
    Vector2 local = new Vector2();
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        // Only the Brightness of this converted colour is used; hue and saturation come from each
        // vertex's grid position.
        hsb = color;
        var rect = GetPixelAdjustedRect();
        // The mesh is built from the rect's lower-left corner, so this pivot offset is subtracted
        // from every vertex. For example, pivot 0.5 and width 200 give x from -100 to 100.
        local.x = rectTransform.pivot.x * rect.width;
        local.y = rectTransform.pivot.y * rect.height;
        var segment = 10;
        var segmentFloat = segment * 1.0f;
        for (int i = 0; i < segment; i++)
        {
            for (int j = 0; j < segment; j++)
            {
                #region 构建四边形
                // The corners go bottom-left, top-left, top-right, bottom-right. For i=3, j=5 this
                // corner has hue 3/10*359 = 107.7 and saturation 0.5.
                verts[0].color = new HSBColor(i / segmentFloat * 359, j / segmentFloat, hsb.Brightness);
                verts[0].position = new Vector2(i / segmentFloat * rect.width, j / segmentFloat * rect.height) - local;

                verts[1].color = new HSBColor(i / segmentFloat * 359, (j + 1) / segmentFloat, hsb.Brightness);
                verts[1].position = new Vector2(i / segmentFloat * rect.width, (j + 1) / segmentFloat * rect.height) - local;

                verts[2].color = new HSBColor((i + 1) / segmentFloat * 359, (j + 1) / segmentFloat, hsb.Brightness);
                verts[2].position = new Vector2((i + 1) / segmentFloat * rect.width, (j + 1) / segmentFloat * rect.height) - local;

                verts[3].color = new HSBColor((i + 1) / segmentFloat * 359, j / segmentFloat, hsb.Brightness);
                verts[3].position = new Vector2((i + 1) / segmentFloat * rect.width, j / segmentFloat * rect.height) - local;
                #endregion
                vh.AddUIVertexQuad(verts);
            }
        }
    }
}
