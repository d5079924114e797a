/*
 * Controller for the password-change view. SetView binds the back, send-code and modify buttons,
 * and DestroyView removes those same three handlers before the base teardown. Both do nothing
 * without a view. Phone checks report failure through HTTPEvents.ErrorHandle with code -1 and skip
 * the request.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;

public class ModifyController : UIController
{
    public ModifyController(UIType type, UILayer layer, UIDepth depth) : base(type, layer, depth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as ModifyView).back.AddClickListener(Back);
            (view as ModifyView).sendCode.button.onClick.AddListener(GetCode);
            (view as ModifyView).modifyPassword.button.onClick.AddListener(ModifyPasswordClick);
        }
    }

    /// <summary>
    /// Reads the password, phone and code inputs. A phone shorter than 11 characters is rejected.
    /// On OK it returns to the previous UI.
    /// </summary>
    private void ModifyPasswordClick()
    {    
        string password = (view as ModifyView).passwordInput.inputField.text;
        string phoneNumber = (view as ModifyView).phoneInput.inputField.text;
        string authCode = (view as ModifyView).checkCodeInput.inputField.text;
        if (phoneNumber.Length < 11)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.PhoneNumber_False);
            return;
        }

        APIHelper.ModifyPassword(authCode, password, phoneNumber, (Empty empty, HTTPStatus status) =>
        {
            if (status == HTTPStatus.OK)
            {
                Singleton<UIManager>.Instance.BackUI();
                Debug.Log("修改成功");
            }          
        });
    }

    /// <summary>
    /// Needs a phone of exactly 11 characters. On OK the view starts its resend countdown.
    /// </summary>
    private void GetCode()
    {
        string phoneNumber = (view as ModifyView).phoneInput.inputField.text;
        if (phoneNumber.Length != 11)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.PhoneNumber_False);        
            return;
        }
        APIHelper.ApplyAuthCode(phoneNumber, AuthCodeType.ForEmail, (Empty empty, HTTPStatus status) =>
        {
            if (status == HTTPStatus.OK)
            {
                Debug.Log("发送成功");
                (view as ModifyView).StartTimeCount();
            }          
        });
    }

    /// <summary>
    /// Handlers are removed before base.DestroyView so they are detached while the view still
    /// exists.
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as ModifyView).back.RemoveClickListener(Back);
            (view as ModifyView).sendCode.button.onClick.RemoveListener(GetCode);
            (view as ModifyView).modifyPassword.button.onClick.RemoveListener(ModifyPasswordClick);
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// BackUI returns to whatever UI preceded this one.
    /// </summary>
    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();//返回到登入界面
    }
}
