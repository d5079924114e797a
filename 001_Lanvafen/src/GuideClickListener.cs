/*
 * Advances the guide when a left-button press and release are less than 4 pixels apart (squared
 * distance below 16) and the release lands inside the target rect, as seen by the UI camera.
 */
using UnityEngine;
using DG.Tweening;

public class GuideClickListener : GuideListener {
	protected Vector3 lastMousePosition;
	public override void CheckComplete() {
		if (Input.GetMouseButtonDown(0)) {
			lastMousePosition = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp(0) 
			&& Vector3.SqrMagnitude (Input.mousePosition - lastMousePosition) < 16
			&& RectTransformUtility.RectangleContainsScreenPoint(target, Input.mousePosition, 
				Singleton<UIManager>.Instance.uiCamera)) {
			(Singleton<UIManager>.Instance.GetController(UIType.GuideView)as GuideController).NextStep();
		}
	}
}
