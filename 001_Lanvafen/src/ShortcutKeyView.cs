/*
 * Shortcut-key help panel: it finds its close button and image by child name and shows the close
 * button's own Image only while the pointer hovers over it. On each left-button press it asks
 * UIUtility.IsHitUI about the image, passing a callback that destroys this view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShortcutKeyView : ViewPresenter {
    public Button close;
    public Image image;

    protected override void WhenAwake() {
        close = transform.Find("Close").GetComponent<Button>();
        image = transform.Find("Image").GetComponent<Image>();
        UIClickListener.Get(close.gameObject).MouseEnterHandler = CloseMouseEnter;
        UIClickListener.Get(close.gameObject).MouseExitHandler = CloseMouseExit;      
        base.WhenAwake();
    }
    private void CloseMouseExit(GameObject obj) {
        obj.GetComponent<Image>().enabled = false;
    }
    private void CloseMouseEnter(GameObject obj) {
        obj.GetComponent<Image>().enabled = true;
    }
    private void Update() {
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(image.transform, null, () =>
            {
                Singleton<UIManager>.Instance.DestroyUI(UIType.ShortcutKeyView);
            });
        }
    }    
}
