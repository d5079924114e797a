/*
 * Shows one saved house plan as a table row and routes the row's buttons to the design model
 * singleton. FillData must run before any button is used. It stores the plan, names the GameObject
 * after the plan Id, fills the labels and chooses whether the stick or the cancel button shows.
 * Copy, delete, stick and cancel also edit PersonalModel.designList in place, which keeps topped
 * plans first and the rest after them. Copy and delete then report the row's table index through
 * the callbacks given to FillData, while stick and cancel ask the design list controller to
 * rebuild.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class NewSingleDesignView : ViewPresenter
{
    public RawImageView pic;
    public TextView planName;
    public TextView zone;
    public TextView area;
    public TextView houseStyle;
    public TextView houseLayout;
    public TextView keepSecret;
    public TextView time;
    public ImageView bordeColor;
    public HousePlanInfo info;
    /// <summary>
    /// Placeholder texture shared by every row. It is taken once from the first filled row's
    /// RawImage, before a thumbnail replaces it, and UpdateThumb puts it back when a plan has no
    /// thumbnail.
    /// </summary>
    private static Texture noPic;
    public ImageView startDesign;
    public ImageView know;
    public ImageView form;
    public ImageView export;
    public ImageView drawing;
    public ImageView copy;
    public ImageView delete;

    public TextView stick;
    public TextView cancel;

    public static Action<List<HousePlanInfo>> DeleteDesign;
    public static Action<List<HousePlanInfo>> StickUp;

    /// <summary>
    /// Set only through FillData. They receive this row's TableViewItem index after the model
    /// finishes a delete or a copy.
    /// </summary>
    public Action<int, HousePlanInfo> DeleteOne;
    public Action<int> CopyOne;

    private void Start()
    {
        startDesign.AddClickListener(OpenPlan);
        pic.AddClickListener(OpenPic);
        know.AddClickListener(EditPlan);
        form.AddClickListener(OnDecorationListButtonClick);
        export.AddClickListener(ExportPlan);
        copy.AddClickListener(CopyPlan);
        delete.AddClickListener(DeletePlan);
        stick.AddClickListener(StickEvent);
        cancel.AddClickListener(CancelEvent);
        drawing.AddClickListener(DrawingEvent);

        // Start can run after FillData has already set info, so the stick/cancel choice is made
        // here too. A topped plan (Topped == 1) shows only cancel; any other value shows only
        // stick.
        if (info != null)
        {
            if (info.Topped == 1)
            {
                stick.gameObject.SetActive(false);
            }
            else
            {
                cancel.gameObject.SetActive(false);
            }
        }
    }

    private void DrawingEvent(GameObject obj)
    {
        Singleton<MyDesignModel>.Instance.ExportWorksPlans(info.Id);
    }

    private void OnDestroy()
    {
        startDesign.RemoveClickListener(OpenPlan);
        pic.RemoveClickListener(OpenPic);
        know.RemoveClickListener(EditPlan);
        form.RemoveClickListener(OnDecorationListButtonClick);
        export.RemoveClickListener(ExportPlan);
        copy.RemoveClickListener(CopyPlan);
        delete.RemoveClickListener(DeletePlan);
        stick.RemoveClickListener(StickEvent);
        cancel.RemoveClickListener(CancelEvent);
    }

    private void Update()
    {

    }

    private void OnEnable()
    {
    }

    public void UpdateThumb()
    {
        // An empty Thumb skips the loader and shows the shared placeholder. The resize callback
        // runs once the image manager has applied the picture.
        if (!string.IsNullOrEmpty(info.Thumb))
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic.rawImage, false, delegate {
                UIUtility.ImageResize(pic.rawImage);
            }, PlaceHolderType.X16x9);
        }
        else
        {
            pic.rawImage.texture = noPic;
        }
    }

    public void FillData(HousePlanInfo info, Action<int, HousePlanInfo> DeleteOne = null, Action<int> CopyOne = null)
    {
        // The first call caches the prefab's own texture before SetRawImage below can replace it.
        if (noPic == null)
        {
            noPic = pic.rawImage.texture;
        }

        this.info = info;
        transform.name = info.Id;
        this.DeleteOne = DeleteOne;
        this.CopyOne = CopyOne;

        // FillData can be called again on the same row with another plan, so both buttons are set
        // to a known state. The activeSelf checks only skip SetActive calls that would change
        // nothing.
        if (info.Topped == 1)
        {
            if (stick.gameObject.activeSelf) stick.gameObject.SetActive(false);
            if (!cancel.gameObject.activeSelf) cancel.gameObject.SetActive(true);
        }
        else
        {
            if (!stick.gameObject.activeSelf) stick.gameObject.SetActive(true);
            if (cancel.gameObject.activeSelf) cancel.gameObject.SetActive(false);
        }

        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic.rawImage, false, null, PlaceHolderType.X16x9);
        planName.TextContent = this.info.Name;

        // The fallback text is written on each non-matching style, and the loop stops at the first
        // match. The label therefore ends as the matching name, or as the fallback if nothing
        // matches. With an empty Styles list the label is left untouched.
        foreach (Style t in ConfigHelper.Category.Styles)
        {
            if (t.Id == info.StyleId)
            {
                houseStyle.TextContent = t.Name;
                break;
            }
            else
            {
                houseStyle.TextContent = "无";
            }
        }

        // AccessLevel 0 gets a fixed label. Other values take the Name of the matching
        // PlanAccessLevels entry, and the last match wins. A value with no match leaves the label
        // as it was.
        if (info.AccessLevel == 0)
        {
            keepSecret.TextContent = "方案保密";
        }
        else
        {
            
            foreach (Lanvafen.MelvoVio.Models.AccessLevel t in ConfigHelper.WebConfig.PlanAccessLevels)
            {
                if (t.Id == info.AccessLevel)
                {
                    keepSecret.TextContent = t.Name;
                }
            }
        }

        // Builds the text as city, estate and layout joined by '-', and skips any part that is
        // missing.
        string s = string.Empty;
        City city = ConfigHelper.Citys.Find(c => c.Id == info.CityId);
        if (city != null)
        {
            s = s + city.Name;
        }
        if (!string.IsNullOrEmpty(this.info.EstateName))
        {
            s = s + "-" + this.info.EstateName;
        }
        if (!string.IsNullOrEmpty(this.info.HouseLayoutName))
        {
            s = s + "-" + this.info.HouseLayoutName;
        }

        // Without a city the text starts with the separator, so its first character is dropped.
        // For example, no city, estate "A" and layout "B" give "-A-B", which becomes "A-B".
        if (city == null && s.Length > 0)
        {
            var ss = s.Substring(1, s.Length - 1);
            s = ss;
        }
        zone.TextContent = s;

        // Area is shown with two decimals, so 85.5 becomes "85.50 ㎡".
        area.TextContent = this.info.InnerArea.ToString("F2") + " ㎡";
        houseLayout.TextContent = this.info.HouseLayout;
        time.TextContent = info.ModifyTime;

    }

    private void EditPlan(GameObject go)
    {
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.NewEditPlan(info);
        }
    }

    private void OpenPlan(GameObject go)
    {
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.OpenPlan(info);
        }
    }


    private void OpenPic(GameObject go)
    {
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.OpenPic(info);
        }
    }

    private void OnDecorationListButtonClick(GameObject go)
    {
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.DecorationPlan(info);
        }
    }
    private void ExportPlan(GameObject go)
    {
        if (info != null)
        {
            // Opens a native save dialog filtered to .m3d and prefilled with the plan name. An
            // empty or null path exports nothing.
            string file = FileBrowser.SaveFileDialog("设计方案(*.m3d)\0*.m3d", "导出方案", info.Name + ".m3d");
            if (!string.IsNullOrEmpty(file))
            {
                Singleton<MyDesignModel>.Instance.ExportPlan(info, file, string.Empty);
            }
        }
    }

    private void CopyPlan(GameObject go)
    {
        if (info != null)
        {
            // The callback places the copy in designList within its source's group, and the copy
            // keeps the source's CreateTime. A copy of a topped plan goes to index 0 and is marked
            // topped. Otherwise it goes in front of the first untopped plan, or at the end if
            // every plan is topped; for [T, T, U, U] it lands at index 2.
            Singleton<MyDesignModel>.Instance.CopyPlan(info, delegate (HousePlanInfo copyInfo)
            {
                copyInfo.CreateTime = info.CreateTime;
                if (info.Topped == 1)
                {
                    Singleton<PersonalModel>.Instance.designList.Insert(0, copyInfo);
                    copyInfo.Topped = 1;
                }
                else
                {
                    var indexF = Singleton<PersonalModel>.Instance.designList.FindIndex(x => x.Topped ==0);
                    if (indexF < 0) indexF = Singleton<PersonalModel>.Instance.designList.Count;
                    Singleton<PersonalModel>.Instance.designList.Insert(indexF, copyInfo);
                }

                if (CopyOne != null)
                {
                    // The row index comes from the TableViewItem on this same object, so that
                    // component must be present whenever a callback was supplied.
                    var index = GetComponent<TableViewItem>().Index;
                    CopyOne(index);
                }
            });
        }
    }

    private void DeletePlan(GameObject go)
    {
        if (info != null)
        {
            // Runs after the model finishes the delete. The plan is removed from designList only
            // if it is still in it, and DeleteOne then gets the row index and the plan.
            Singleton<MyDesignModel>.Instance.DeletePlan(info, delegate ()
            {
                if (Singleton<PersonalModel>.Instance.designList.Remove(info))
                {
                    Debug.Log(info.Id);
                }

                if (DeleteOne != null)
                {
                    var index = GetComponent<TableViewItem>().Index;
                    DeleteOne(index, info);
                }

            });
        }
    }

    private void StickEvent(GameObject go)
    {
        // The model call gets no callback, so the local list is reordered at once without waiting
        // for it.
        Singleton<MyDesignModel>.Instance.Top(info,null);

        var parent = m_transform.parent;
        int index = 0;

        // Finds the plan's position in designList by Id; if several entries match, the last one is
        // kept.
        for (int i = 0; i < Singleton<PersonalModel>.Instance.designList.Count; i++)
        {
            if (info.Id == Singleton<PersonalModel>.Instance.designList[i].Id)
            {
                index = i;
            }
        }
        // The plan is marked topped and moved to the front of designList, ahead of every other
        // plan.
        info.Topped = 1;

        Singleton<PersonalModel>.Instance.designList.RemoveAt(index);
        Singleton<PersonalModel>.Instance.designList.Insert(0, info);


        var tempDList = new List<HousePlanInfo>();
        // Filters into a fresh list using the design list view's current style, sort and limit
        // settings.
        Singleton<PersonalModel>.Instance.ScreenInfo(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId, tempDList);

        (Singleton<UIManager>.Instance.GetController(UIType.NewMyDesignView) as NewMyDesignController).UpdateDesignList();
    }

    private void CancelEvent(GameObject go)
    {
        Singleton<MyDesignModel>.Instance.Canceltop(info,null);

        // indexF is the start of the untopped group. It must be found before this plan's flag is
        // cleared, because afterwards FindIndex could stop at this plan.
        var indexF = Singleton<PersonalModel>.Instance.designList.FindIndex(x => x.Topped == 0);
        if (indexF < 0) indexF = Singleton<PersonalModel>.Instance.designList.Count;
        var indexE = Singleton<PersonalModel>.Instance.designList.FindIndex(x => x.Id == info.Id);
        Singleton<PersonalModel>.Instance.designList[indexE].Topped = 0;

        // The untopped group plus this plan is sorted newest CreateTime first, which puts the plan
        // back in date order among untopped plans. For [T1, T2, U1, U2] with T1 cancelled: indexF
        // is 2, indexE is 0, and T1 is added to the tail [U1, U2] before the sort.
        List<HousePlanInfo> planInfos = Singleton<PersonalModel>.Instance.designList.GetRange(indexF, Singleton<PersonalModel>.Instance.designList.Count - indexF);
        planInfos.Add(Singleton<PersonalModel>.Instance.designList[indexE]);
        planInfos.Sort((x, y) => y.CreateTime.CompareTo(x.CreateTime));

        // The tail is cut first and the plan removed second. While topped plans sit ahead of
        // indexF, indexE lies before the cut and stays valid. In the example this leaves [T2], and
        // the sorted tail is appended after it.
        Singleton<PersonalModel>.Instance.designList.RemoveRange(indexF, Singleton<PersonalModel>.Instance.designList.Count - indexF);
        Singleton<PersonalModel>.Instance.designList.RemoveAt(indexE);
        Singleton<PersonalModel>.Instance.designList.AddRange(planInfos);

        (Singleton<UIManager>.Instance.GetController(UIType.NewMyDesignView) as NewMyDesignController).UpdateDesignList();
    }

}
