/*
 * Drives the screen for editing a saved house plan. PassValue receives the plan, and FillInfo
 * copies it into the inputs, the style list and the access toggles, then fetches its photo gallery
 * from the server. SetView wires the city, estate and layout inputs to the shared search model in
 * MyDesignModel, which sends suggestion lists back through EstateFillLabel and
 * HouseLayoutFillLabel. Gallery pictures are grouped into name tabs; picking a tab fills the
 * thumbnail strip, and picking a thumbnail hands that picture to PhotoEditorModel before opening
 * the photo editor. SaveEditor writes the inputs back into the same plan object, sends it, and
 * leaves the screen once the server accepts it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

using UnityEngine;

using UnityEngine.Events;
using UnityEngine.UI;

public class DesignEditorContoller : UIController
{
    /// <summary>
    /// The plan being edited; set by PassValue and rewritten field by field in SaveEditor.
    /// </summary>
    private HousePlanInfo info;


    /// <summary>
    /// Tab labels for the gallery: a fixed all-pictures entry followed by each distinct picture
    /// name. It is created in SetView, so SetView must run before FillTextAndImage.
    /// </summary>
    private List<string> texts;
    /// <summary>
    /// Pictures listed by the selected tab; RawImageScrollClick maps a thumbnail's position back
    /// into this list.
    /// </summary>
    private List<EffectPicture> shownPics;
    /// <summary>
    /// Thumbnail paths last handed to a scroll view; SetView passes this array to DestroyTex when
    /// the view is set up again.
    /// </summary>
    private string[] images;
    private string[] style;

    public DesignEditorContoller() : base(UIType.DesignEditorView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    public override void PassValue(params object[] args)
    {
        // Only the first argument is read, and the cast throws if it is not a HousePlanInfo.
        if (args != null && args.Length > 0)
        {
            info = (HousePlanInfo)args[0];
            FillInfo(info);
        }
    }

    protected override void SetView()
    {
        // Handlers on one event run in the order they are added. ClearEstateAndLayout and
        // ClearLayout are added before SetCity and SetCurEstate, so they still compare the new
        // pick against the old city or estate.
        if (view != null)
        {
            // These are plain assignments, so they replace any handler set earlier instead of
            // adding another.
            Singleton<MyDesignModel>.Instance.searchModel.EstateCallback = EstateFillLabel;
            Singleton<MyDesignModel>.Instance.searchModel.HouseLayoutCallback = HouseLayoutFillLabel;
            (view as DesignEditorView).save.button.onClick.AddListener(SaveEditor);
            (view as DesignEditorView).back.AddClickListener(Back);
            (view as DesignEditorView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);

            (view as DesignEditorView).selectAreaBtn.GetComponent<SelectAreaBtn>().SelectAction += ClearEstateAndLayout;
            (view as DesignEditorView).selectAreaBtn.GetComponent<SelectAreaBtn>().SelectAction += (view as DesignEditorView).selectAreaBtn.GetComponent<SelectAreaBtn>().SetContent;
            (view as DesignEditorView).selectAreaBtn.GetComponent<SelectAreaBtn>().SelectAction += Singleton<MyDesignModel>.Instance.searchModel.SetCity;
            
            (view as DesignEditorView).estateInput.GetComponent<InputFieldEx>().SelectAction +=  ClearLayout;
            (view as DesignEditorView).estateInput.inputField.onValueChanged.AddListener(Singleton<MyDesignModel>.Instance.searchModel.EstateValueChange);
            (view as DesignEditorView).estateInput.GetComponent<InputFieldEx>().SelectAction += Singleton<MyDesignModel>.Instance.searchModel.SetCurEstate;

            (view as DesignEditorView).houseLayoutInput.inputField.onValueChanged.AddListener(Singleton<MyDesignModel>.Instance.searchModel.HouseLayoutValueChange);
            ((view as DesignEditorView).houseLayoutInput.inputField as InputFieldFocus).OnFocus = HouseLayoutFocus;
            (view as DesignEditorView).houseLayoutInput.GetComponent<InputFieldEx>().SelectAction += Singleton<MyDesignModel>.Instance.searchModel.SetCurHouseLayout;

            (view as DesignEditorView).buttonScrollView.itemClick += ButtonScrollClick;
            (view as DesignEditorView).rawImageScrollView.itemClick += RawImageScrollClick;

            (view as DesignEditorView).styleScrollView.SelectAction = Singleton<MyDesignModel>.Instance.SetStyle;

            // Fresh tab list for this view; FillTextAndImage clears and refills it.
            texts = new List<string>();
            // Hands the thumbnail paths left from an earlier use of this controller to
            // RawImageManager.DestroyTex.
            Singleton<RawImageManager>.Instance.DestroyTex(images);
        }
    }

    public override void DestroyView(Action callback = null)
    {
        // Detaches listeners that SetView added to buttons, inputs and scroll views before the
        // base class tears the view down.
        if (view != null)
        {
			(view as DesignEditorView).save.button.onClick.RemoveListener(SaveEditor);
			(view as DesignEditorView).back.RemoveClickListener(Back);
			(view as DesignEditorView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);

            (view as DesignEditorView).selectAreaBtn.GetComponent<SelectAreaBtn>().SelectAction -= Singleton<MyDesignModel>.Instance.searchModel.SetCity;
            
            (view as DesignEditorView).estateInput.inputField.onValueChanged.RemoveListener(Singleton<MyDesignModel>.Instance.searchModel.EstateValueChange);
            (view as DesignEditorView).estateInput.GetComponent<InputFieldEx>().SelectAction -= Singleton<MyDesignModel>.Instance.searchModel.SetCurEstate;

            (view as DesignEditorView).houseLayoutInput.inputField.onValueChanged.RemoveListener(Singleton<MyDesignModel>.Instance.searchModel.HouseLayoutValueChange);
            ((view as DesignEditorView).houseLayoutInput.inputField as InputFieldFocus).OnFocus -= HouseLayoutFocus;
            (view as DesignEditorView).houseLayoutInput.GetComponent<InputFieldEx>().SelectAction -= Singleton<MyDesignModel>.Instance.searchModel.SetCurHouseLayout;

            (view as DesignEditorView).buttonScrollView.itemClick -= ButtonScrollClick;
            (view as DesignEditorView).rawImageScrollView.itemClick -= RawImageScrollClick;
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject obj)
    {
        // When the screen was opened from the design list, it goes back through the UI stack; from
        // anywhere else the view is simply destroyed.
        if (preUI == UIType.MyDesignView)
        {
            UIManager.Instance.BackUI();
        }
        else
        {
            DestroyView();
        }
    }



    /// <summary>
    /// 保存编辑
    /// </summary>
    private void SaveEditor()
    {
        //作品名称
        info.Name = (view as DesignEditorView).nameInput.TextContent;
        //城市
        info.CityId = Singleton<MyDesignModel>.Instance.searchModel.curCity.Id;
        //小区
        info.EstateId = Singleton<MyDesignModel>.Instance.searchModel.curEstate.Id;
        // Names come from the visible input text, while ids come from the search model's current
        // picks; the two are read independently of each other.
        info.EstateName = (view as DesignEditorView).estateInput.TextContent;
        //户型
        info.HouseLayoutId = Singleton<MyDesignModel>.Instance.searchModel.curHouseLayout.Id;
        info.HouseLayoutName = (view as DesignEditorView).houseLayoutInput.TextContent;
        //风格
        info.StyleId = Singleton<MyDesignModel>.Instance.curStyle.Id;
        //描述
        info.Description = (view as DesignEditorView).descriptionInput.TextContent;
        //权限
        int accessLevel = ConfigHelper.WebConfig.PlanAccessLevels[(view as DesignEditorView).limitGroup.GetIsOnIndex()].Id;
        // The access level is the Id of the config entry at the selected toggle's position;
        // negative ids are stored as 0.
        if (accessLevel < 0)
        {
            accessLevel = 0;
        }
        info.AccessLevel = accessLevel;

        // The design list is refreshed right away, before the server has answered the change.
        if (preUI == UIType.MyDesignView)
        {
            (UIManager.Instance.GetController(UIType.MyDesignView) as MyDesignController).UpdateDesignList();
        }

        // HouseLayout holds single digits at even positions, e.g. "3,2,1,0". Positions 0, 2, 4 and
        // 6 fill the four room counts in order, giving {3,2,1,0}, and the separators at odd
        // positions are skipped.
        char[] layouts = new char[0];
        int[] intLayout = new int[4];
        if (!string.IsNullOrEmpty(info.HouseLayout))
        {
            layouts = info.HouseLayout.ToCharArray();
            for (int i = 0; i < layouts.Length; i++)
            {
                if (i % 2 == 0)
                {
                    intLayout[i / 2] = int.Parse(layouts[i].ToString());
                }
            }
        }
        else
        {
            intLayout[0] = intLayout[1] = intLayout[2] = intLayout[3] = 0;
        }
        // The digit form is kept so it can be restored if the request fails; after a success the
        // object keeps the text form built below.
        string rawLayout = info.HouseLayout;
        info.HouseLayout = string.Empty;
        // Each positive count is appended with its room suffix and zeros are left out, so
        // {3,2,1,0} becomes 3室2厅1卫.
        if (intLayout[0] > 0)
        {
            info.HouseLayout += intLayout[0] + "室";
        }
        if (intLayout[1] > 0)
        {
            info.HouseLayout += intLayout[1] + "厅";
        }
        if (intLayout[2] > 0)
        {
            info.HouseLayout += intLayout[2] + "卫";
        }
        if (intLayout[3] > 0)
        {
            info.HouseLayout += intLayout[3] + "厨";
        }

        // Shows the waiting indicator before the update request; the room counts go to the server
        // as four separate numbers, not as the text form.
        APIHelper.DoWaiting();
        APIHelper.ModifyHousePlan(info.Id, info.CityId, info.Name, info.EstateId, info.EstateName, info.HouseLayoutId, info.HouseLayoutName, info.InnerArea.ToString(), info.StyleId, info.Picture, info.Scale.ToString(), info.Description, intLayout[0], intLayout[1], intLayout[2], intLayout[3], info.AccessLevel, info.Cost, null, string.Empty,
            (e, status) =>
            {
                // On success Back leaves the screen the same way the back button does. On failure
                // the digit form is put back, so a later save can parse it again.
                if (status == HTTPStatus.Success)
                {
                    Back(null);
                }
                else
                {
                    info.HouseLayout = rawLayout;
                }
            }
        );
    }

    /// <summary>
    /// 进入编辑界面后，填写已有信息
    /// </summary>
    /// <param name="info"></param>
    private void FillInfo(HousePlanInfo info)
    {
        if (info == null)
        {
            return;
        }
        string cityName = string.Empty;
        // A CityId of 0 or less falls back to a fixed default city. A positive id missing from
        // ConfigHelper.Citys leaves the name empty.
        if (info.CityId > 0)
        {
            City city = ConfigHelper.Citys.Find(c => { return c.Id == info.CityId; });
            if (city != null) cityName = city.Name;
        }
        else
        {
            //没有城市信息，用户只有自己的小区可用
            cityName = "厦门";
        }
        (view as DesignEditorView).selectAreaBtn.GetComponent<SelectAreaBtn>().SelectAction(cityName);

        (view as DesignEditorView).nameInput.TextContent = info.Name;
        (view as DesignEditorView).estateInput.TextContent = string.IsNullOrEmpty(info.EstateName) ? string.Empty : info.EstateName;
        (view as DesignEditorView).houseLayoutInput.TextContent = string.IsNullOrEmpty(info.HouseLayoutName) ? string.Empty : info.HouseLayoutName;
        (view as DesignEditorView).houseLayoutContent.TextContent = string.IsNullOrEmpty(info.HouseLayout) ? string.Empty : info.HouseLayout;
        // The city was pushed through SelectAction above, which runs ClearEstateAndLayout, the
        // button's SetContent and SetCity. The estate and layout text is written after that call,
        // so a city change cannot wipe it, and AllSet then gives the search model the city, estate
        // and layout names together.
        Singleton<MyDesignModel>.Instance.searchModel.AllSet(cityName, (view as DesignEditorView).estateInput.TextContent, (view as DesignEditorView).houseLayoutInput.TextContent);
        // Unfocuses the layout input 0.1 seconds later, through a coroutine on the shared
        // MiniMonoBehaviour.
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(HouseLayoutUnFocus());
        (view as DesignEditorView).areaContent.TextContent = info.InnerArea.ToString("F2") + "㎡";
        (view as DesignEditorView).descriptionInput.TextContent = string.IsNullOrEmpty(info.Description) ? string.Empty : info.Description;

        // Style tab labels follow the order of DecorateMenuModel.styles, so a list index is also a
        // tab index.
        List<Style> styles = Singleton<DecorateMenuModel>.Instance.styles;
        string[] texts = new string[styles.Count];
        for (int i = 0; i < styles.Count; i++)
        {
            texts[i] = styles[i].Name;
        }
        (view as DesignEditorView).styleScrollView.Texts = texts;
        // The plan's style is found by id, then its tab index by name. If several styles share
        // that name, the last match is selected; with no match, no tab is forced.
        Style style = styles.Find(s => { return s.Id == info.StyleId; });
        if (style != null)
        {
            int index = 0;
            for (int i = 0; i < styles.Count; i++)
            {
                if (style.Name == styles[i].Name)
                {
                    index = i;
                }
            }
            (view as DesignEditorView).styleScrollView.ForceSelect(index);
        }

        int limitIndex = -1;
        limitIndex = ConfigHelper.WebConfig.PlanAccessLevels.FindIndex(s => { return s.Id == info.AccessLevel; });
        // An access level with no matching config entry falls back to the first toggle.
        if (limitIndex < 0)
        {
            limitIndex = 0;
        }
        (view as DesignEditorView).limitGroup.childrens[limitIndex].OnClick();

        (view as DesignEditorView).noPic.gameObject.SetActive(true);

        // The photo editor model gets the plan now. Its picture list is replaced only when the
        // gallery request succeeds, and noPic stays visible until then.
        Singleton<PhotoEditorModel>.Instance.info = info;
        APIHelper.GetHousePlanGallery(info.Id, (list, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                Singleton<PhotoEditorModel>.Instance.pics = list;
                FillTextAndImage();
            }
        });
    }

    /// <summary>
    /// Waits 0.1 seconds, then unfocuses the layout input.
    /// </summary>
    IEnumerator HouseLayoutUnFocus()
    {
        yield return new WaitForSeconds(0.1f);
        (view as DesignEditorView).houseLayoutInput.GetComponent<InputFieldEx>().UnFocus();
    }

    /// <summary>
    /// 填充所有图片，但是不下载
    /// </summary>
    public void FillTextAndImage()
    {
        // Rebuilt from scratch on each call: the all-pictures label comes first, then each picture
        // name once, in first-seen order. For example, names A, B, A give the tabs all, A, B.
        texts.Clear();
        texts.Add("全部图片");
        if (Singleton<PhotoEditorModel>.Instance.pics != null && Singleton<PhotoEditorModel>.Instance.pics.Count > 0)
        {
            // images gets one thumbnail per picture, including pictures whose names repeat.
            images = new string[Singleton<PhotoEditorModel>.Instance.pics.Count];
            for (int i = 0; i < Singleton<PhotoEditorModel>.Instance.pics.Count; i++)
            {
                if (!texts.Contains(Singleton<PhotoEditorModel>.Instance.pics[i].Name))
                {
                    texts.Add(Singleton<PhotoEditorModel>.Instance.pics[i].Name); 
                }
                images[i] = Singleton<PhotoEditorModel>.Instance.pics[i].Thumb;
            }
            (view as DesignEditorView).noPic.gameObject.SetActive(false);
        }
        else
        {
            (view as DesignEditorView).noPic.gameObject.SetActive(true);
        }

        (view as DesignEditorView).buttonScrollView.Texts = texts.ToArray();
        (view as DesignEditorView).buttonScrollView.ForceSelect(0);
    }

    private void ButtonScrollClick(GameObject go)
    {
        // The tab is identified by the label text shown on it.
        string name = go.GetComponentInChildren<Text>().text;
        List<EffectPicture> list = null;
        if (name == "全部图片")
        {
            list = Singleton<PhotoEditorModel>.Instance.pics;
        }
        else
        {
            list = Singleton<PhotoEditorModel>.Instance.pics.FindAll(p => { return p.Name == name; });
        }
        // Remembered so thumbnail clicks map to this filtered list: with names A, B, A, tab A
        // gives shownPics = [pic0, pic2].
        shownPics = list;
        images = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            images[i] = list[i].Thumb;
        }
        (view as DesignEditorView).rawImageScrollView.Images = images;
        (view as DesignEditorView).rawImageScrollView.DownLoadImageFill();
    }

    /// <summary>
    /// If no tab has been clicked yet, the full list is used. Continuing the example, the second
    /// thumbnail under tab A has sibling index 1 and selects pic2.
    /// </summary>
    private void RawImageScrollClick(GameObject go)
    {
        // The sibling index is used against the list shown by the selected tab.
        Singleton<PhotoEditorModel>.Instance.curPic = (shownPics ?? Singleton<PhotoEditorModel>.Instance.pics)[go.transform.GetSiblingIndex()];
        UIManager.Instance.ShowUI(UIType.PhotoEditorView);
    }

    /// <summary>
    /// Set as the search model's estate callback in SetView; fills the estate input's suggestion
    /// list with the given names.
    /// </summary>
    private void EstateFillLabel(string[] names)
    {
        (view as DesignEditorView).estateInput.GetComponent<InputFieldEx>().FillLabel(names);
    }

    private void HouseLayoutFillLabel(string[] names)
    {
        (view as DesignEditorView).houseLayoutInput.GetComponent<InputFieldEx>().FillLabel(names);

    }

    //选择的城市和城市中的城市为不同城市时
    public void ClearEstateAndLayout(string s)
    {
        // This runs before SetCity on the same event, so curCity is still the old city here;
        // picking the same city name keeps the typed estate and layout.
        if (Singleton<MyDesignModel>.Instance.searchModel.curCity.Name != s)
        {
            (view as DesignEditorView).estateInput.TextContent = string.Empty;
            (view as DesignEditorView).houseLayoutInput.TextContent = string.Empty;
        }
    }

    public void ClearLayout(string s)
    {
        // This runs before SetCurEstate for the same reason, so the layout is kept only when the
        // same estate is picked again.
        if (Singleton<MyDesignModel>.Instance.searchModel.curEstate.Name != s)
        {
            (view as DesignEditorView).houseLayoutInput.TextContent = string.Empty;
        }
    }

    private void HouseLayoutFocus()
    {
        // With an estate chosen, focusing the layout input passes empty text to the search model,
        // just as clearing the field would.
        if (Singleton<MyDesignModel>.Instance.searchModel.curEstate != null)
        {
            Singleton<MyDesignModel>.Instance.searchModel.HouseLayoutValueChange(string.Empty);
        }
    }
}
