/*
 * Base step listener that stores the target rect; its check and reset do nothing.
 */
using UnityEngine;


public class GuideListener {
	protected RectTransform target;
	public virtual void SetRectTransform (RectTransform target) {
		this.target = target;
	}
	public virtual void CheckComplete () { }
	public virtual void Reset () { }
}
