/*
 * Drives the personal-info panel: it loads the current user from the server into the view, and
 * turns the view's buttons, name field and grid entries into profile edits. SetView wires the
 * close button first, then stops for users with no access level, so those users only get a working
 * close button. Grid entries dispatch through PersonalModel.ActionDic, which SetView fills with
 * this controller's handlers. Successful edits write back to UserHelper.User and NewPersonalModel,
 * while an avatar upload asks UIManager to refresh the view instead.
 */
using System;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class MyInfoController : UIController
{
    GetLocalPic getPic;

    /// <summary>
    /// Registers as the MyInfoView panel on the top UI layer at the last depth.
    /// </summary>
    public MyInfoController() : base(UIType.MyInfoView, UILayer.Top, UIDepth.LastDepth)
    {

    }

    /// <summary>
    /// Re-reads the user from the server; the avatar is pushed to NewPersonalModel and the view
    /// refilled only on HTTP OK, so a failed request leaves the old data shown.
    /// </summary>
    public override void Refresh()
    {
        UserHelper.GetUserInfo(callback => {
            if (callback == HTTPStatus.OK)
            {
                Singleton<NewPersonalModel>.Instance.UpdateAvatar();
                FillData();
            }
        });
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as MyInfoView).close.AddClickListener(CloseBtnClick);
            if (UserHelper.AuthLevel == AccessLevel.None)
                return;
            UserHelper.GetUserInfo(callback => {
                if (callback == HTTPStatus.OK)
                {
                    FillData();
                }
            });
            (view as MyInfoView).setAvatar.onClick.AddListener(SetAvatar);
            (view as MyInfoView).setPhoneBtn.onClick.AddListener(() => { SetPhone(); });
            (view as MyInfoView).setPwd.onClick.AddListener(() => { SetPwd();});
            (view as MyInfoView).nameInputField.onEndEdit.AddListener(arg0 => { SaveChangeName(arg0);});
            // The grid's entries are named by their keys in PersonalModel.ActionDic.
            foreach (Transform entry in (view as MyInfoView).grid)
                UIClickListener.Get(entry.gameObject).ClickHandler += SetAction;
            // The indexer overwrites any earlier handler under the same key each time SetView
            // runs.
            Singleton<PersonalModel>.Instance.ActionDic["SetName"] = SetName;
            Singleton<PersonalModel>.Instance.ActionDic["SetSex"] = SetSex;
            Singleton<PersonalModel>.Instance.ActionDic["SetAuthentic"] = SetAuthentic;
            Singleton<PersonalModel>.Instance.ActionDic["BrandManagerView"] = BrandManager;
            Singleton<PersonalModel>.Instance.ActionDic["PersonalHomeView"] = ShowPersonalHomeView;
        }
    }

    private void SaveChangeName(string arg0)
    {
        Debug.Log("进入修改名字界面");
        // Ending the edit with the unchanged name sends no request.
        if (arg0.Equals(UserHelper.User.Name))
            return;
        // The request sends the field's current text, and the stored name only changes after the
        // server answers OK.
        APIHelper.ModifyNickname((view as MyInfoView).nameInputField.text, (e, s) =>
        {
            if (s==HTTPStatus.OK)
            {
                Debug.Log("修改名字成功");
                UserHelper.User.Name = (view as MyInfoView).nameInputField.text;
                Singleton<NewPersonalModel>.Instance.UpdateName();
            }
        });
    }

    void CloseBtnClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.MyInfoView);
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            base.DestroyView();
        }
    }

    void FillData()
    {
        // The avatar is loaded under RawImageFlag.Avatar, the same flag whose cached texture
        // LoginOut destroys.
        Singleton<RawImageManager>.Instance.SetRawImage(
            RawImageFlag.Avatar,
            UserHelper.User.Avatar,
            (view as MyInfoView).rawImage,
            true
            );

        (view as MyInfoView).phoneNum.text = UserHelper.User.Phone;
        (view as MyInfoView).nameInputField.text = UserHelper.User.Name;

        (view as MyInfoView).OnEnable();
    }

    /// <summary>
    /// Ends the session on the server with no callback, then locally, then closes this panel and
    /// drops the cached avatar texture.
    /// </summary>
    void LoginOut()
    {
        APIHelper.Logout(null);
        UserHelper.Logout();
        GlobalFunc.LoginOutCallback();
        DestroyView();
        Singleton<RawImageManager>.Instance.DestroyCacheTex(RawImageFlag.Avatar);
    }

    void SetAction(GameObject go)
    {
        // Access is checked at click time, not only when SetView ran.
        if (UserHelper.AuthLevel == AccessLevel.None)
            return;
        Singleton<PersonalModel>.Instance.DoAction(go);
    }

    void SetAvatar()
    {
        getPic = new GetLocalPic();
        // The picked texture is JPG-encoded and uploaded after DoWaiting; on OK the view is
        // refreshed through UIManager rather than updated locally.
        getPic.callback = t =>
        {
            APIHelper.DoWaiting();
            APIHelper.ModifyAvatar(t.EncodeToJPG(), (e, s) =>
            {
                if (s == HTTPStatus.OK)
                {
                    Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
                }
            });
        };
        getPic.SelectFile();
    }

    void SetName(GameObject obj)
    {
    }

    void SetSex(GameObject obj)
    {
        Debug.Log("性别 " + obj.name);
    }

    void SetPhone()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SetPhoneView);
    }

    void SetAuthentic(GameObject obj)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.AuthenticationView);
    }

    void SetPwd()
    {
       Singleton<UIManager>.Instance.ShowUI(UIType.SetPasswordView);
    }

    void BrandManager(GameObject obj)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.BrandManagerView);
    }

    void ShowPersonalHomeView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.PersonalHomeView);
    }
}
