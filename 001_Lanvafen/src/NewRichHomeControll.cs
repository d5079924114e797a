/*
 * Controls the home page view. PassValue starts three loads, for the user's own plans, the
 * featured design works and the model rooms, and each load fills its grid on the view when its
 * data arrives. SetView wires the view's buttons to handlers that open other UI, start a new plan
 * or open external pages, and DestroyView removes most of those listeners before the base
 * teardown. Model rooms are cached in this controller after the first successful fetch, and design
 * works are reused from NewRichHomeModel when it already holds at least eight.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class NewRichHomeControll : UIController
{
    /// <summary>
    /// Typed copy of view, set in SetView; the hover handlers and DestroyView use it, so SetView
    /// must run before them.
    /// </summary>
    NewRichHomeView newRichHomeView;

    /// <summary>
    /// Holds the first successful model room result; it stays null after a failed request, so the
    /// next PassValue sends the request again.
    /// </summary>
    private ModelRooms modelRooms;

    public NewRichHomeControll() : base(UIType.NewRichHomeView, UILayer.Forward, UIDepth.LastDepth) { }

    /// <summary>
    /// The three loads do not wait for one another, so the grids can fill in any order.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        GetHousePlanInfo();

        GetDesignInfo();

        GetModelRoomsInfo();

    }

    private void GetModelRoomsInfo()
    {
        if (modelRooms == null)
        {
            APIHelper.GetModelRooms(String.Empty, 1, 6, (result, status) =>
            {
                // Only a successful result is cached and shown; on any other status nothing is
                // filled.
                if (status == HTTPStatus.Success)
                {
                    modelRooms = result;

                    FillRooms(result.Items);
                }
            });
        }
        else
        {
            FillRooms(modelRooms.Items);
        }
    }

    protected override void SetView()
    {
        // Handlers are attached only when a view exists; without one, none of the buttons are
        // wired.
        if (view != null)
        {
            newRichHomeView = view as NewRichHomeView;

            newRichHomeView.myDesignMoreTxt.AddClickListener(MyDesignMoreTxtClick);

            newRichHomeView.myDesignBtn.button.onClick.AddListener(MyDesignBtnClick);

            newRichHomeView.eXDesignMore.AddClickListener(exDesignMoreClick);

            newRichHomeView.startDesignBtn.button.onClick.AddListener(StartDesignBtnClick);

            newRichHomeView.drawBtn.AddMouseEnterListener(OnMouseMoveEnter);

            newRichHomeView.searchBtn.AddMouseEnterListener(OnMouseMoveEnter);

            newRichHomeView.uploadBtn.AddMouseEnterListener(OnMouseMoveEnter);

            newRichHomeView.adBtn.AddMouseEnterListener(OnMouseMoveEnter);

            newRichHomeView.drawBtn.AddMouseExitListener(OnMouseMoveExit);

            newRichHomeView.searchBtn.AddMouseExitListener(OnMouseMoveExit);

            newRichHomeView.uploadBtn.AddMouseExitListener(OnMouseMoveExit);

            newRichHomeView.adBtn.AddMouseExitListener(OnMouseMoveExit);

            newRichHomeView.drawBtn.button.onClick.AddListener(DrawBtnClick);

            newRichHomeView.searchBtn.button.onClick.AddListener(SearchBtnClick);

            newRichHomeView.uploadBtn.button.onClick.AddListener(UploadBtnClick);

            newRichHomeView.adBtn.button.onClick.AddListener(ADBtnClick);

            // These footer buttons open fixed pages in the system browser and do not check
            // DisableLink, unlike ADBtnClick.
            newRichHomeView.productService.onClick.AddListener(() =>
            {
                Application.OpenURL("http://homedesign.example/cp.html");
            });

            newRichHomeView.supplyChain.onClick.AddListener(() =>
            {
                Application.OpenURL("http://homedesign.example/gyl.html");
            });
            newRichHomeView.cityPartner.onClick.AddListener(() =>
            {
                Application.OpenURL("http://homedesign.example/partner.html");
            });
            newRichHomeView.newsCenter.onClick.AddListener(() =>
            {
                Application.OpenURL("http://homedesign.example/news.html");
            });
            newRichHomeView.aboutUs.onClick.AddListener(() =>
            {
                Application.OpenURL("http://homedesign.example/about.html");
            });
            newRichHomeView.videoCourse.onClick.AddListener(() =>
            {
                Application.OpenURL("http://homedesign.example/jc.html");
            });
        }
    }

    /// <summary>
    /// Start design runs the same path as the draw button.
    /// </summary>
    private void StartDesignBtnClick()
    {
        DrawBtnClick();
    }

    private void ADBtnClick()
    {
        Debug.Log("广告");

        // Opens its page only when links are not disabled in the product setting.
        if (!ConfigHelper.ProductSetting.DisableLink)
        {
            Application.OpenURL("http://homedesign.example/jc.html");
        }
    }

    private void UploadBtnClick()
    {
        Debug.Log("临摹户型");

        // Sets the new-design flag before the event fires, so listeners of UploadButton already
        // see it set.
        TakePic.isNewDesign = true;


        EventDispatcher.TriggerEvent(MyEventType.UploadButton);
    }

    private void SearchBtnClick()
    {
        Debug.Log("搜索户型");

        // The refresh and depth change run in the ShowUI callback, after the view has been shown.
        Singleton<UIManager>.Instance.ShowUI(UIType.NewEstatesView, () =>
        {
            Singleton<UIManager>.Instance.Refresh(UIType.NewEstatesView);

            Singleton<UIManager>.Instance.SetUIDepth(UIType.NewEstatesView, UIDepth.LastDepth);
        });
    }


    /// <summary>
    /// Notifies the personal controller first, then creates an empty plan only if the capacity
    /// check passes.
    /// </summary>
    private void DrawBtnClick()
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).OnStartDeginBtnClick();

        if (Singleton<MainModel>.Instance.CheckCapacity())
        {
            GlobalFunc.NewPlan(null, null, false);
        }
    }

    private void OnMouseMoveExit(GameObject obj)
    {
        newRichHomeView.OnMouseMoveExit(obj);
    }

    private void OnMouseMoveEnter(GameObject obj)
    {
        newRichHomeView.OnMouseMoveEnter(obj);
    }


    private void MyDesignBtnClick()
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanList, null, true);
    }

    private void MyDesignMoreTxtClick(GameObject obj)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanList, null, true);
    }

    /// <summary>
    /// Listeners are removed only when a view exists, and base.DestroyView, along with its
    /// callback, also runs only in that case.
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            newRichHomeView.myDesignMoreTxt.RemoveClickListener(MyDesignMoreTxtClick);

            newRichHomeView.myDesignBtn.button.onClick.RemoveListener(MyDesignBtnClick);

            newRichHomeView.eXDesignMore.RemoveClickListener(exDesignMoreClick);

            newRichHomeView.drawBtn.RemoveMouseEnterListener(OnMouseMoveEnter);

            newRichHomeView.searchBtn.RemoveMouseEnterListener(OnMouseMoveEnter);

            newRichHomeView.uploadBtn.RemoveMouseEnterListener(OnMouseMoveEnter);

            newRichHomeView.drawBtn.RemoveMouseExitListener(OnMouseMoveExit);

            newRichHomeView.searchBtn.RemoveMouseExitListener(OnMouseMoveExit);

            newRichHomeView.uploadBtn.RemoveMouseExitListener(OnMouseMoveExit);
            base.DestroyView(callback);
        }
    }

    private void exDesignMoreClick(GameObject obj)
    {
        //推荐方案
        Debug.Log("更多优秀设计");

        Singleton<UIManager>.Instance.ShowUI(UIType.NewFindDesignView, () =>
        {
            Singleton<UIManager>.Instance.Refresh(UIType.NewFindDesignView);

            Singleton<UIManager>.Instance.SetUIDepth(UIType.NewFindDesignView, UIDepth.LastDepth);
        });
    }

    private void RoomMoreClick(GameObject obj)
    {
        Debug.Log("更多漫游");

    }

    private void GetHousePlanInfo()
    {
        // Ignores the list the callback receives and reads the filtered list from the model,
        // passing 3 to GetUnRemoveHouseInfo.
        Singleton<PersonalModel>.Instance.UpdateDesignList((list) =>
        {
            FillMyDesign(Singleton<PersonalModel>.Instance.GetUnRemoveHouseInfo(3));
        });
    }

    /// <summary>
    /// Sizes the grid to the list, then fills only the slots that have a matching plan; slots
    /// beyond the list are not filled here. An empty list switches the view to its no-design state
    /// instead.
    /// </summary>
    private void FillMyDesign(System.Collections.Generic.List<HousePlanInfo> designList)
    {
        if (view != null)
        {
            if (designList.Count > 0)
            {
                (view as NewRichHomeView).SetMyDesignGridView(designList.Count);

                SingleMyDesignView[] items = (view as NewRichHomeView).singleMyDesignView;

                for (int i = 0; i < items.Length; i++)
                {
                    if (i < designList.Count)
                    {
                        items[i].FillData(RawImageFlag.Plan, designList[i]);
                    }
                }
            }
            else
            {
                (view as NewRichHomeView).ChangeHideDesign();
            }
        }
    }

    private void GetDesignInfo()
    {
        // Cached works are reused only when there are at least eight. With seven, or when none
        // have loaded, the model is asked to update and the grid fills from its callback.
        if (Singleton<NewRichHomeModel>.Instance.designWorks != null && (Singleton<NewRichHomeModel>.Instance.designWorks.Items.Count >= 8))
        {
            FillDesigns(Singleton<NewRichHomeModel>.Instance.designWorks.Items);
        }
        else
        {
            Singleton<NewRichHomeModel>.Instance.UpdataDesignWorks((list) =>
            {
                FillDesigns(list.Items);
            });
        }

    }

    private void FillDesigns(System.Collections.Generic.List<Lanvafen.MelvoVio.Models.DesignWork> list)
    {
        if (view != null)
        {
            (view as NewRichHomeView).SetExDesignGrid(list.Count);

            DesignItemView[] items = (view as NewRichHomeView).DesignItemView;

            // The loop stops at the shorter of the slot array and the work list, so neither index
            // goes out of range.
            for (int i = 0; i < items.Length && i < list.Count; i++)
            {
                items[i].FillData(RawImageFlag.None, list[i]);

                if (!Singleton<NewRichHomeModel>.Instance.designWorkPic.Contains(list[i].Thumb))
                {
                    Singleton<RichHomeModel>.Instance.designWorkPic.Add(list[i].Thumb);
                }
            }
        }
    }

    private void FillRooms(System.Collections.Generic.List<ModelRoom> list)
    {
        if (view != null)
        {
            (view as NewRichHomeView).SetRoomsModelGridView(list.Count);

            RoomsItemView[] items = (view as NewRichHomeView).roomsItemView;

            // Fills one slot per room, so roomsItemView needs at least list.Count entries after
            // SetRoomsModelGridView.
            for (int i = 0; i < list.Count; i++)
            {
                items[i].FillData(RawImageFlag.None, list[i]);
            }
        }
    }

    private void HomeClick(bool arg)
    {
        if (arg)
        {
            Debug.Log("主页");
        }
    }


}
