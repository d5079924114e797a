/*
 * Draws a brightness ramp for the graphic's colour as six quads, keeping its hue and saturation
 * and stepping brightness by sixths. With horizontal set, brightness falls from 1 at the left edge
 * to 0 at the right; otherwise it rises from 0 at the bottom to 1 at the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaletteBrightness : MaskableGraphic {

	private HSBColor hsbColor;

	public bool horizontal;

	Vector2 local = new Vector2();

	UIVertex[] verts = new UIVertex[4];

	protected override void OnPopulateMesh(VertexHelper vh) {
		vh.Clear();
		hsbColor = color;
		Rect rect = GetPixelAdjustedRect();
		// Positions are shifted so they are relative to the pivot: pivot 0.5 on a 200-wide rect
		// gives local.x 100 and x from −100 to 100.
		local.x = rectTransform.pivot.x*rect.width;
		local.y = rectTransform.pivot.y*rect.height;
		if (horizontal) {
			for (int i = 0; i < 6; i++) {
				// For i = 2 the quad spans 2/6 to 3/6 of the width, with brightness going from
				// 0.667 down to 0.5.
				verts[0].color = new HSBColor(hsbColor.Hue,hsbColor.Saturation,(1-i/6f));
				verts[0].position = new Vector2(i/6f*rect.width,0)-local;
				verts[1].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, (1 - (i+1) / 6f));
				verts[1].position = new Vector2((i + 1) / 6f * rect.width, 0)-local;
				verts[2].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, (1 - (i + 1) / 6f));
				verts[2].position = new Vector2((i + 1) / 6f * rect.width, rect.height) - local;
				verts[3].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, (1 - i / 6f));
				verts[3].position = new Vector2(i / 6f * rect.width, rect.height) - local;
				vh.AddUIVertexQuad(verts);
			}
		} else {
			for (int i = 0; i < 6; i++) {
				verts[0].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, i / 6f);
				verts[0].position = new Vector2(0, i / 6f * rect.height) - local;
				verts[1].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, (i + 1) / 6f);
				verts[1].position = new Vector2(0, (i + 1) / 6f * rect.height) - local;
				verts[2].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation,  (i + 1) / 6f);
				verts[2].position = new Vector2(rect.width, (i + 1) / 6f * rect.height) - local;
				verts[3].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, i / 6f);
				verts[3].position = new Vector2(rect.width, i / 6f * rect.height) - local;
				vh.AddUIVertexQuad(verts);
			}
		}
	}
}
