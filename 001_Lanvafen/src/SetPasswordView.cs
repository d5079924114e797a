/*
 * Shows the user's phone number, which SetPasswordController reads for both the code request and
 * the password change.
 */
using UnityEngine;
using UnityEngine.UI;
public class SetPasswordView : PersonalNextView
{
    public TextView phoneContent;

    public Button getCode;
    public InputFieldView codeInput;

    public InputFieldView passwordInput;
    public InputFieldView configPasswordInput;

    public ButtonView submitBtn;

    protected override void WhenAwake()
    {
        base.WhenAwake();

        phoneContent.TextContent = UserHelper.User.Phone;
    }

}
