/*
 * Controller for the home screen. SetView wires the five buttons to navigation handlers, and
 * DestroyView removes those same handlers before tearing the view down. Login, register and search
 * only hide the home view. Appreciate and direction destroy it and open the personal view at
 * forward depth; direction also opens the guide unless one is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HomeController : UIController {
	public HomeController() : base(UIType.HomeView,UILayer.Back,UIDepth.Forward){}

	protected override void SetView() {
		if (view != null) {
			(view as HomeView).login.button.onClick.AddListener (GoLogin);
			(view as HomeView).register.button.onClick.AddListener (GoRegister);
			(view as HomeView).appreciate.button.onClick.AddListener (GoAppreciate);
			(view as HomeView).direction.button.onClick.AddListener (GoDirection);
			(view as HomeView).goAhead.button.onClick.AddListener (GoAhead);
		}
	}

	public override void DestroyView(Action callback = null)
	{
		if (view != null) {
			(view as HomeView).login.button.onClick.RemoveListener (GoLogin);
			(view as HomeView).register.button.onClick.RemoveListener (GoRegister);
			(view as HomeView).appreciate.button.onClick.RemoveListener(GoAppreciate);
			(view as HomeView).direction.button.onClick.RemoveListener (GoDirection);
			(view as HomeView).goAhead.button.onClick.RemoveListener (GoAhead);
			base.DestroyView (callback);
		}
	}
		
	private void GoLogin(){
		// The login view is shown from the callback passed to HideView.
		HideView (()=>{
			Singleton<UIManager>.Instance.ShowUI(UIType.HomeLoginView);
		});
	}

	private void GoRegister () {
		HideView (() => {
			Singleton<UIManager>.Instance.ShowUI(UIType.HomeRegisterView);
		});
	}

	private void GoAppreciate () {
		DestroyView ();
		Singleton<UIManager>.Instance.ShowUI(UIType.PurePersonalView);
		Singleton<UIManager>.Instance.SetUIDepth(UIType.PurePersonalView, 
			UIDepth.Forward);
	}

	private void GoDirection () {
		DestroyView ();
		Singleton<UIManager>.Instance.ShowUI(UIType.PurePersonalView);
		Singleton<UIManager>.Instance.SetUIDepth(UIType.PurePersonalView, 
			UIDepth.Forward);
		// GuideController.guide is true while a guide view exists. The guide's own start button
		// invokes this handler, so this check keeps it from opening a second guide.
		if (!GuideController.guide) {
			Singleton<UIManager>.Instance.ShowUI (UIType.GuideView, null, 0);
		}
	}

	private void GoAhead () {
		// No callback is passed, so the search view is requested in this same call rather than
		// from a hide callback.
		HideView ();
		Singleton<UIManager>.Instance.ShowUI (UIType.SearchView);
	}
}
