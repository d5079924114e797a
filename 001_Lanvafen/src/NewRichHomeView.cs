/*
 * Drives the home page: it shows or hides slots in three card grids according to how many items a
 * caller has, swaps the recent-design panel between its MyDesign and NoDesign children, opens the
 * Web UI and recolours hover labels. WhenAwake caches the panel transforms and the recent-design
 * slots, so it must run before ChangeHideDesign or SetMyDesignGridView.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class NewRichHomeView : ViewPresenter {
	public ButtonView myDesignBtn;
	public ButtonView startDesignBtn;
	public TextView myDesignMoreTxt;
	public ButtonView drawBtn;
	public ButtonView searchBtn;
	public ButtonView uploadBtn;
	public ButtonView adBtn;
	public TextView eXDesignMore;

	//底部链接
	public Button productService;
	public Button supplyChain;
	public Button cityPartner;
	public Button newsCenter;
	public Button aboutUs;
	public Button videoCourse;

	public Transform downLine,bottomText;
	[HideInInspector]
	public SingleMyDesignView[] singleMyDesignView;
    [HideInInspector]
    public DesignItemView[] DesignItemView;
	[HideInInspector]
	public RoomsItemView[] roomsItemView;

	Transform myDesign;
	Transform noDesign;
	/// <summary>
	/// Hands path and webName to UIManager as extra arguments for the Web UI.
	/// </summary>
	public void OpenWeb(string path, string webName) {
		UIManager.Instance.ShowUI(UIType.Web, null, path, webName);
	}

	//隐藏我的设计
	public void ChangeHideDesign() {
		myDesign.gameObject.SetActive(false);
		noDesign.gameObject.SetActive(true);
	}
	public void SetMyDesignGridView(int count) {
		// Re-showing MyDesign also hides the NoDesign placeholder that ChangeHideDesign turned on.
		if (myDesign.gameObject.activeSelf == false) {
			myDesign.gameObject.SetActive(true);
			noDesign.gameObject.SetActive(false);
		}

		// At most three recent designs are shown; for count 5 with four slots, slots 0 to 2 show
		// and slot 3 hides.
		if (count > 3) {
			count = 3;

		}
		for (int i = 0; i < singleMyDesignView.Length; i++) {
			if (i < count) {
				singleMyDesignView[i].gameObject.SetActive(true);
			}
			else {
				singleMyDesignView[i].gameObject.SetActive(false);
			}
		}
	}
    /// <summary>
    /// 最新优秀设计库
    /// </summary>
    public void SetExDesignGrid(int count) {
        // Count 0 hides every slot, and a count above the number of slots shows them all.
        DesignItemView = m_transform.Find("Background/ExDesignPanel/Grid").GetComponentsInChildren<DesignItemView>(true);
        for (int i = 0; i < DesignItemView.Length; i++) {
            if (i < count) {
                DesignItemView[i].gameObject.SetActive(true);
            }
            else {
                DesignItemView[i].gameObject.SetActive(false);
            }
        }
    }
    public void SetRoomsModelGridView(int count) {
		// GetComponentsInChildren includes inactive children here, so slots hidden by an
		// earlier call are found again.
		roomsItemView = m_transform.Find("Background/ModelRoomPanel/RoomsModelGrid").GetComponentsInChildren<RoomsItemView>(true);
		for (int i = 0; i < roomsItemView.Length; i++) {
			if (i < count) {
				roomsItemView[i].gameObject.SetActive(true);
			} else {
				roomsItemView[i].gameObject.SetActive(false);
			}
		}
	}
	protected override void WhenAwake() {
		myDesign = m_transform.Find("Background/RecentDesignPanel/MyDesign");
		noDesign = m_transform.Find("Background/RecentDesignPanel/NoDesign");
		// Collected once here without inactive children, so this slot array stays fixed
		// afterwards.
		singleMyDesignView = m_transform.Find("Background/RecentDesignPanel/MyDesign/DesignGrid").GetComponentsInChildren<SingleMyDesignView>();
		// With links enabled the divider line shows and the bottom text hides; DisableLink
		// reverses both.
		if (!ConfigHelper.ProductSetting.DisableLink) {
			bottomText.gameObject.SetActive(false);
			downLine.gameObject.SetActive(true);
		}
		else {
			bottomText.gameObject.SetActive(true);
			downLine.gameObject.SetActive(false);
		}
	}
	//展示界面字体

	public void OnMouseMoveEnter(GameObject obj){
		// Index 1 is the second Text under obj, so obj needs at least two; the exit handler sets
		// that same label back to grey.
		Text[] txt=obj.transform.GetComponentsInChildren<Text>();
		txt[1].color=new Color(65.0f/255,124.0f/255,255.0f/255);
	}
	public void OnMouseMoveExit(GameObject obj){
		Text[] txt=obj.transform.GetComponentsInChildren<Text>();
		txt[1].color=new Color(0.4f,0.4f,0.4f);
	}
}
