using System;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Lets the user reset their password with a code sent to their phone. GetConfirmCode passes the
/// shown phone number and a code type to the GetCode component on the code button, which sends the
/// request and runs its countdown. Submit checks the inputs locally and sends code, password and
/// phone to ModifyPassword; on success it goes back and refreshes the info view.
/// </summary>
public class SetPasswordController : UIController
{
    public SetPasswordController() : base(UIType.SetPasswordView, UILayer.Top, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as SetPasswordView).close.AddClickListener(CloseBtnClick); 
            (view as SetPasswordView).getCode.onClick.AddListener(GetConfirmCode);
            (view as SetPasswordView).submitBtn.button.onClick.AddListener(Submit);

            base.SetView();
        }
    }

    private void CloseBtnClick(GameObject obj)
    {
        // Closes by destroying this UI directly rather than going back.
        Singleton<UIManager>.Instance.DestroyUI(UIType.SetPasswordView);
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
             (view as SetPasswordView).submitBtn.button.onClick.RemoveListener(Submit);

            base.DestroyView(callback);
        }
    }

    private void GetConfirmCode()
    {
        GetCode getCode = (view as SetPasswordView).getCode.GetComponent<GetCode>();
        getCode.phoneNum = (view as SetPasswordView).phoneContent.TextContent;
        //修改密码
        getCode.codeType = 3;
        // Execute returns without a request when the phone number is empty.
        getCode.Execute();
    }

    private void Submit()
    {
        var code = (view as SetPasswordView).codeInput.TextContent;
        var pwd = (view as SetPasswordView).passwordInput.TextContent;

        // Checks run in order and stop at the first failure: code present, password present,
        // length, then confirmation match.
        if (string.IsNullOrEmpty(code))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Code);
            return;
        }

        if (string.IsNullOrEmpty(pwd))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Pwd);
            return;
        }

        // Length 6 to 16 inclusive; for example 5 characters fail and 16 pass.
        if (pwd.Length < 6 || pwd.Length > 16)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Psw_Limit);
            return;
        }

        if (pwd != (view as SetPasswordView).configPasswordInput.TextContent)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Pwd_Diff);
            return;
        }

        APIHelper.DoWaiting();
        APIHelper.ModifyPassword(code, pwd, (view as SetPasswordView).phoneContent.TextContent, (empty, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                Singleton<UIManager>.Instance.BackUI();

                Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
            }
        });
    }
}
