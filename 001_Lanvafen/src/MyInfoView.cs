/*
 * Holds the personal-info panel's widgets for MyInfoController to wire and fill; content gives
 * four authentication status labels, from unverified through under review and failed to verified.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyInfoView : PersonalNextView
{
    public Button setAvatar;
    public Button setPwd;
    public Button setPhoneBtn;
    public InputField nameInputField;
    public Text phoneNum;
    public ButtonView loginOut;
    public Transform grid;

    public     RawImage    rawImage;
    

    public string[] content = new string[]
    {
        "未认证",
        "认证审核中",
        "认证失败",
        "已认证"
    };

    protected override void WhenAwake()
    {
        base.WhenAwake();
    }

    public void OnEnable()
    {
    }
}
