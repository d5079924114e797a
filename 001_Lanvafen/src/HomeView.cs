/*
 * Home screen view that starts transparent and fades ViewGroup in or out over 0.5 s. Hide sets
 * state to Show before handing the fade tween to the base.
 */
using DG.Tweening;
using UnityEngine;
using System;
using UnityEngine.UI;

public class HomeView : ViewPresenter {
	public ButtonView login;
	public ButtonView register;
	public ButtonView appreciate;
	public ButtonView direction;
	public ButtonView goAhead;

	protected override void WhenAwake () {
		ViewGroup.alpha = 0;
	}

	public override void Show (Action callback = null) {
		ShowTween = ViewGroup.DOFade (1, 0.5f);
		base.Show (callback);
	}

	public override void Hide (Action callback = null) {
		state = UIState.Show;
		HideTween = ViewGroup.DOFade (0f, 0.5f);
		base.Hide (callback);
	}
}
