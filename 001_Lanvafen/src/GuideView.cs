/*
 * Overlay view for the guide. NextStep calls SetTarget, whose coroutine searches for the step's
 * object, points the highlight mask and the listener at its rect, fades ViewGroup to 0.7 alpha
 * over 0.4 s and places the explanation image. Update then runs the installed check every frame
 * until NextStep clears it.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class GuideView : ViewPresenter {
	public RawImageView explainImage;
	public Transform guideStart;
	public Transform guideBreak;
	public Transform guideCancle;
	public Transform guideEnd;

	public GameObject target;
	public UnityEngine.UI.GuideHighlightMask mask;
	public System.Action WaitForComplete;

	protected override void WhenAwake() {
		guideStart = this.transform.Find("GuideStart");
		guideCancle = this.transform.Find("GuideCancle");
		guideBreak = this.transform.Find("GuideBreak");
		guideEnd = this.transform.Find("GuideEnd");
		mask = gameObject.AddComponent<UnityEngine.UI.GuideHighlightMask>();
		mask.color = new Color(0,0,0,1);
		ViewGroup.alpha = 0;
	}

	protected override void WhenStart () {
		base.WhenStart ();
		m_transform.SetParent (Singleton<UIManager>.Instance.uiRoot, false);
		// Places the view so that two siblings stay after it under the UI root.
		m_transform.SetSiblingIndex (m_transform.parent.childCount - 3);
	}

	void Update() {
		if (WaitForComplete != null) {
			WaitForComplete();
		}
	}

	public void SetTarget(GuideController.GuideStep step) {
		StartCoroutine (CheckTarget (step));
	}

	private IEnumerator CheckTarget(GuideController.GuideStep step) {
		if (step.listener != null) {
			step.listener.Reset ();
			// Retries the search and waits fadeDelay after every attempt, so even an object found
			// at once waits one delay. A name that is never found keeps this coroutine looping.
			while (!target) {
				target = GameObject.Find (step.path);
				yield return new WaitForSeconds (step.fadeDelay);
			}
			mask.SetTarget (target.transform as RectTransform);
			step.listener.SetRectTransform (target.transform as RectTransform);
			WaitForComplete = step.listener.CheckComplete;
			// Cleared so the next step's search does not reuse this object.
			target = null;
		} else {
			mask.SetTarget (null);
		}
		ViewGroup.DOFade (0.7f, 0.4f).Play ();
		SetExplainImage(step.explainPos, step.id);
	}

	private void SetExplainImage(Vector4 position, string name) {
		explainImage.MyTransform.anchoredPosition = new Vector2(position.x, position.y);
		explainImage.MyTransform.sizeDelta = new Vector2(position.z, position.w);
		explainImage.RawImageTexture = Singleton<UIManager>.Instance.GetTexture("Guide/" + name);
	}
}
