/*
 * Phone-change view holding the input fields and buttons; on wake it also looks up the NextGroup
 * child transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPhoneView : PersonalNextView {
    public Transform nextGroup;
    public InputFieldView phoneInput;
    public InputFieldView codeInput;
    public Button newGetCode;
    public ButtonView submitBtn;
    protected override void WhenAwake() {
        base.WhenAwake();
        nextGroup = m_transform.Find("NextGroup");
    }
}
