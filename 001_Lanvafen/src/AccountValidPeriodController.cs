/*
 * Counts down the account's remaining validity in a tips panel. The controller binds the view to
 * the panoramic tips slot on the middle layer. Once started, the view reruns Check every second,
 * using the seconds in ValidPeriod minus the real time elapsed since Start.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using System;

public class AccountValidPeriodController : UIController
{
    public AccountValidPeriodController() : base(UIType.PanoramaTipsView, UILayer.Middle, UIDepth.Back)
    {

    }
}

public class AccountValidPeriodView : ViewPresenter
{
    public Button purchase;
    public Text tips;

    private float startCheckTime;

    void Start()
    {
        startCheckTime = Time.realtimeSinceStartup;
        InvokeRepeating("Check", 0, 1);
    }

    void Check()
    {
        // ValidPeriod is taken as seconds: with 3000 and 100 seconds elapsed, ts is 2900 s, about
        // 48.3 minutes, so 48 is shown.
        TimeSpan ts = new TimeSpan(0, 0, UserHelper.User.ValidPeriod - (int)(Time.realtimeSinceStartup - startCheckTime));
        if (ts.TotalMinutes < 60)
        {
            tips.text = string.Format(MessageInfoStr.Residual_experience_Time, (int)ts.TotalMinutes);
        }
        else if (UserHelper.User.ValidPeriod <= 0)
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.End_Of_Experience, MessageInfoStr.End_Experience_Buy, MessageInfoStr.Buy_A_Meal, MessageInfoStr.Sign_Out, string.Empty,
                () =>
                {
                    Application.OpenURL("http://vendor-shop.example/");
            },
               () =>
               {
                   GlobalFunc.QuitApplication(true);
               }, null);
        }
    }
}
