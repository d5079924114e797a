/*
 * Shows one model-room card and opens its scene. FillData fades the card in and sets its
 * thumbnail, texts and bundle name; hovering swaps the VR label for the eject panel. Entering
 * downloads the bundle when it is missing, polls its progress each frame, then loads the scene and
 * adds a SampleRoom tab through NewPurePersonalController.
 */
using Lanvafen.MelvoVio.Models;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RoomsItemView : ViewPresenter,IPointerEnterHandler,IPointerExitHandler {
	public RawImage picture;
	public GameObject eject;
	public Text roomName;
	public Text style;
	public Text vrTxt;
	public ButtonView enterBtn;

	private string bundle;
	protected override void WhenStart() {
		base.WhenStart();
		this.enterBtn.button.onClick.AddListener(EnterBtnClick);
		// Starting transparent lets the fade in FillData reveal the card.
		this.ViewGroup.alpha = 0.0f;
	}

    public void FillData(RawImageFlag flag, ModelRoom modelRoom) {
		this.ViewGroup.DOFade(1, 0.25f).OnComplete(() => { }).Play();
        Singleton<RawImageManager>.Instance.SetRawImage(flag, modelRoom.Thumb, picture, placeHolder: PlaceHolderType.X4x3);

        this.roomName.text = modelRoom.Name;
        // Area, style and layout are joined with single spaces.
        this.style.text = modelRoom.Area + " " + modelRoom.Style + " " + modelRoom.Layout;
        this.bundle = modelRoom.Bundle;
	}
	public void OnPointerEnter(PointerEventData eventData) {
		eject.SetActive(true);
        vrTxt.gameObject.SetActive(false);
	}
	public void OnPointerExit(PointerEventData eventData) {
		eject.SetActive(false);
        vrTxt.gameObject.SetActive(true);
	}
	void EnterBtnClick() {
		if (AssetBundleManager.BundleExists(this.bundle)) {
			StartCoroutine(this.LoadScene());
		}
		else {
			AssetBundleManager.DownLoad(this.bundle);
			BundleProgressView.Show(this.transform as RectTransform, this.bundle, 1);
			StartCoroutine(this.WaitDownLoad());
		}
	}

	IEnumerator WaitDownLoad() {
		while (AssetBundleManager.Progress(this.bundle) < 1) {
			yield return null;
		}
		// Loading starts only when progress reads exactly 1 after the wait.
		if (AssetBundleManager.Progress(this.bundle) == 1) {
			StartCoroutine(this.LoadScene());
		}
	}
    IEnumerator LoadScene() {
        
        NewPurePersonalController purePersonalController = Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController;
        // When this bundle is already the loaded scene, only the tab is added and no load runs.
        if (string.IsNullOrEmpty(this.bundle)==false&& AssetBundleManager.SceneUrl == this.bundle)
        {
            purePersonalController.AddTitle(Tabpage.SampleRoom, this.roomName.text, true);
        }
        else
        {
            HTTPEvents.StartWaitingHandle();
            yield return new WaitForSeconds(0.5f);
            yield return AssetBundleManager.LoadScene(this.bundle, (success) =>
            {
                // The waiting indicator ends whether or not loading succeeded, but the tab is
                // added only on success.
                HTTPEvents.EndWaitingHandle();
                if (success)
                {
                    purePersonalController.AddTitle(Tabpage.SampleRoom, this.roomName.text, true);
                }

            });
        }
        
    }
}
