/*
 * Controls the Web UI window on the Top layer: PassValue opens the first argument's string in
 * WebView and routes its back, forward, refresh and close controls here.
 */
using UnityEngine;


public class WebController : UIController {

	public WebController()
		: base(UIType.Web, UILayer.Top, UIDepth.LastDepth) { }

	/// <summary>
	/// Each call adds another listener to every button, and args must have at least one element.
	/// </summary>
	public override void PassValue(params object[] args) {
		(this.view as WebView).OpenWeb(args[0].ToString());

		(this.view as WebView).back.onClick.AddListener(this.WebBackClick);
		(this.view as WebView).forward.onClick.AddListener(this.WebForwardClick);
		(this.view as WebView).refresh.onClick.AddListener(this.WebRefreshClick);

		(this.view as WebView).close.AddClickListener(this.WebCloseClick);
	}

	void WebCloseClick(GameObject obj) {
		Debug.Log("关闭界面");
        Singleton<UIManager>.Instance.DestroyUI(UIType.Web);
	}

	void WebRefreshClick() {
		Debug.Log("刷新");
		(this.view as WebView).RefreshWeb();
	}

	void WebForwardClick() {
		Debug.Log("前进");
		(this.view as WebView).ForwardWeb();
	}

	void WebBackClick() {
		(this.view as WebView).BackWeb();
		Debug.Log("后退");
	}
}
