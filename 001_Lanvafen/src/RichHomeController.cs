/*
 * Controller for the home panel. SetView connects RichHomeView widgets to handlers and to
 * RichHomeModel's search model, and DestroyView removes most of those links. PassValue fills the
 * design grid from the model's cached DesignWorks, or requests them if the cache is short. The
 * handlers hand off to other views through UIManager.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 富家主面板
/// </summary>
public class RichHomeController : UIController
{
    /// <summary>
    /// Registers this controller for RichHomeView on the Forward layer at the last depth.
    /// </summary>
    public RichHomeController() : base(UIType.RichHomeView, UILayer.Forward, UIDepth.LastDepth) {}

    public override void PassValue(params object[] args)
    {
        if (view != null)
        {
            // The cache is used only when it holds at least designCount * 2 items, one for each
            // grid slot; otherwise page 1 is requested with that page size and the response
            // replaces the cache.
            if (Singleton<RichHomeModel>.Instance.designWorks != null && Singleton<RichHomeModel>.Instance.designWorks.Items.Count >= (view as RichHomeView).designCount * 2)
            {
                FillDesigns(Singleton<RichHomeModel>.Instance.designWorks.Items);
            }
            else
            {
                APIHelper.GetDesignWorks(0, 0, 0, 0, 0, string.Empty, string.Empty, 1, (view as RichHomeView).designCount * 2, 0, (DesignWorks list, HTTPStatus status) =>
                {
                    if (status == HTTPStatus.Success)
                    {
                        Singleton<RichHomeModel>.Instance.designWorks = list;
                        FillDesigns(list.Items);
                    }
                });
            }
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            RichHomeView homeView = view as RichHomeView;

            SelectAreaBtn city = (view as RichHomeView).city.GetComponent<SelectAreaBtn>();

            homeView.mainclose.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            // Estate suggestions from the search model come back through FillLabel into the search
            // field's dropdown.
            Singleton<RichHomeModel>.Instance.searchModel.EstateCallback = FillLabel;
            city.SelectAction += city.SetContent;
            city.SelectAction += Singleton<RichHomeModel>.Instance.searchModel.SetCity;
            homeView.search.GetComponent<InputFieldEx>().SelectAction += FindEstate;
            homeView.search.inputField.onValueChanged.AddListener(Singleton<RichHomeModel>.Instance.searchModel.EstateValueChange);
            homeView.find.button.onClick.AddListener(FindDesign);
            homeView.draw.button.onClick.AddListener(GoDraw);
            homeView.upload.button.onClick.AddListener(GoUpload);
            homeView.more.AddClickListener(FindDesign);

            //从本地获取当前位置
            string addDress = ConfigHelper.GetConfigValue("LocationAddress", "厦门");
            city.SelectAction(addDress);

            //公司切换
            UIClickListener.Get(homeView.left.gameObject).ClickHandler = GetPreCompany;
            UIClickListener.Get(homeView.right.gameObject).ClickHandler = GetNextCompany;

            //按钮事件
            homeView.productService.button.onClick.AddListener(() =>
            {
                Application.OpenURL("http://www.portal.example/cpfw.html");
            });

            homeView.supplyChain.button.onClick.AddListener(() =>
            {
                Application.OpenURL("http://www.portal.example/ruzhu-sjs.html");
            });

            homeView.cityPartner.button.onClick.AddListener(() =>
            {
                Application.OpenURL("http://www.portal.example/partner.html");
            });

            homeView.newsCenter.button.onClick.AddListener(() =>
            {
                Application.OpenURL("http://www.portal.example/news.html");
            });

            homeView.aboutUs.button.onClick.AddListener(() =>
            {
                Application.OpenURL("http://www.portal.example/about.html");
            });

            homeView.videoCourse.button.onClick.AddListener(() =>
            {
                Application.OpenURL("http://www.portal.example/video.html");
            });

            UIClickListener.Get(homeView.search.inputField.gameObject).ClickHandler += (GameObject gameObject) =>
            {
                // An empty field resets the suggestions. Otherwise the "List" child is made
                // visible at full alpha if hidden, and the suggestions are refreshed with the
                // current text.
                if (homeView.search.GetComponentInChildren<InputField>().text == string.Empty)
                {
                    Singleton<RichHomeModel>.Instance.searchModel.EstateValueChange(string.Empty);
                    Debug.Log("RichHomeController");
                }
                else
                {
                    var list = homeView.search.gameObject.transform.Find("List").gameObject;
                    if (!list.activeSelf)
                    {
                        list.SetActive(true);
                        list.GetComponent<CanvasGroup>().alpha = 1f;
                    }
                    Singleton<RichHomeModel>.Instance.searchModel.EstateValueChange(homeView.search.GetComponentInChildren<InputField>().text);
                }
            };
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        // The teardown runs only when the view is a RichHomeView; base.DestroyView is called
        // inside that check.
        RichHomeView homeView = view as RichHomeView;
        if (homeView != null)
        {
            Singleton<RichHomeModel>.Instance.searchModel.EstateCallback = null;
            homeView.city.GetComponent<SelectAreaBtn>().SelectAction -= Singleton<RichHomeModel>.Instance.searchModel.SetCity;
            homeView.search.GetComponent<InputFieldEx>().SelectAction -= FindEstate;
            homeView.search.inputField.onValueChanged.RemoveListener(Singleton<RichHomeModel>.Instance.searchModel.EstateValueChange);
            homeView.find.button.onClick.RemoveListener(FindDesign);
            homeView.draw.button.onClick.RemoveListener(GoDraw);
            homeView.upload.button.onClick.RemoveListener(GoUpload);
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// 填充条目
    /// </summary>
    /// <param name="names"></param>
    private void FillLabel(string[] names)
    {
        (view as RichHomeView).search.GetComponent<InputFieldEx>().FillLabel(names);
    }

    private void FindEstate(string s)
    {
        // The estates view opens only when the chosen text matches one of the loaded estate names
        // exactly.
        if (Singleton<RichHomeModel>.Instance.searchModel.estateNames.Length > 0)
        {
            foreach (string estateName in Singleton<RichHomeModel>.Instance.searchModel.estateNames)
            {
                if (s == estateName)
                {
                    Singleton<RichHomeModel>.Instance.searchModel.SetCurEstate(s);
                    Singleton<UIManager>.Instance.ShowUI(UIType.EstatesView, null, Singleton<RichHomeModel>.Instance.searchModel.curEstate);
                    break;
                }
            }
        }
    }

    private void FindDesign()
    {
        // The home view is hidden before FindDesignView opens, and the current search text is
        // passed to it.
        HideView();
        Singleton<UIManager>.Instance.ShowUI(UIType.FindDesignView, null, (view as RichHomeView).search.TextContent);
    }

    /// <summary>
    /// This overload receives the "more" text click and only logs.
    /// </summary>
    private void FindDesign(GameObject go)
    {
        Debug.Log("更多");
    }

    private void GoDraw()
    {
        // Ignored while UIManager reports a running UI animation, or when the capacity check
        // fails. Otherwise this view is destroyed, PurePersonalView is hidden, and an empty plan
        // is started with null info and plan.
        if (!Singleton<UIManager>.Instance.UIAnimation())
        {
            if (Singleton<MainModel>.Instance.CheckCapacity())
            {
                DestroyView();      // 推出时,删除界面
                Singleton<UIManager>.Instance.HideUI(UIType.PurePersonalView);
                GlobalFunc.NewPlan(null, null, false);
            }
        }
    }

    private void GoUpload()
    {
        // Sets the upload flag on TakePic before the UploadButton event is raised.
        TakePic.isNewDesign = true;
        EventDispatcher.TriggerEvent(MyEventType.UploadButton);
    }

    private void FillDesigns(List<DesignWork> list)
    {
        if (view != null)
        {
            HouseItemView[] houseItemView = (view as RichHomeView).houseItemView;
            // Fills designCount * 2 item views in order, so list must hold at least that many
            // items.
            int count = (view as RichHomeView).designCount * 2;
            for (int i = 0; i < count; i++)
            {
                houseItemView[i].FillData(RawImageFlag.None, list[i]);
                // Each thumbnail address is recorded once in designWorkPic; repeats are skipped.
                if (!Singleton<RichHomeModel>.Instance.designWorkPic.Contains(list[i].Thumb))
                {
                    Singleton<RichHomeModel>.Instance.designWorkPic.Add(list[i].Thumb);
                }
            }
        }
    }

    private void GetPreCompany(GameObject go)
    {
        (view as RichHomeView).companyItem.FillData(false);
    }

    private void GetNextCompany(GameObject go)
    {
        (view as RichHomeView).companyItem.FillData(true);
    }
}
