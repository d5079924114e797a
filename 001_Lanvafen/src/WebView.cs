/*
 * Provides the back, forward, refresh and close controls and the browser object; WebController
 * routes each button press to the matching method here.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebView : ViewPresenter {
	public Button back;
	public Button forward;
	public Button refresh;
	public ImageView close;
	public GameObject browserGUI;
    protected override void WhenAwake() {
       
    }

    public void OpenWeb(string path) {
	}

	public void BackWeb() {
	}

	public void ForwardWeb() {
	}

	public void RefreshWeb() {
	}

    protected override void WhenDestroy() {
        base.WhenDestroy();
    }
}
