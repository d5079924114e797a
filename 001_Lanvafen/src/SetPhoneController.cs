/*
 * Drives the phone-number change screen: once its view exists it wires the close, get-code and
 * submit controls, then lets the base class finish setup. The get-code handler configures a
 * GetCode component with the typed number. Submit sends the number and code, and on success
 * returns to the previous screen and refreshes MyInfoView.
 */
using UnityEngine;
using Lanvafen.MelvoVio;

public class SetPhoneController : UIController {
    public SetPhoneController()
        : base(UIType.SetPhoneView, UILayer.Top, UIDepth.LastDepth) {

    }
    protected override void SetView() {
        // Listeners are attached only when the view was created, and base.SetView runs after the
        // wiring.
        if (view != null) {
            (view as SetPhoneView).close.AddClickListener(CloseBtn);
            UIClickListener.Get((view as SetPhoneView).newGetCode.gameObject).ClickHandler = PhoneGetCode;
            (view as SetPhoneView).submitBtn.button.onClick.AddListener(Submit);
            base.SetView();
        }
    }
    private void CloseBtn(GameObject obj) {
        Singleton<UIManager>.Instance.DestroyUI(UIType.SetPhoneView);
    }

    private void Submit() {
        APIHelper.DoWaiting();
        // The waiting indicator is shown first; a non-OK status leaves this screen open, and
        // nothing else is done here.
        APIHelper.ModifyPhone((view as SetPhoneView).phoneInput.TextContent, (view as SetPhoneView).codeInput.TextContent, (e, s) => {
            if (s == HTTPStatus.OK) {
                Singleton<UIManager>.Instance.BackUI();
                Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
            }
        });
    }
    public void PhoneGetCode(GameObject go)
    {
        // The GetCode component is read from the clicked object, filled with the typed number and
        // code type 4, then executed.
        GetCode com = go.GetComponent<GetCode>();
        com.phoneNum = (view as SetPhoneView).phoneInput.TextContent;
        com.codeType = 4;
        com.Execute();
    }
    private void Back(GameObject go){
        Singleton<UIManager>.Instance.BackUI();
    }
}
