/*
 * Acts as the shared model behind the personal design list: it holds the chosen style and a search
 * model, and turns user actions on a HousePlanInfo into UI changes or server requests. Most
 * actions call an APIHelper method and run the caller's callback only when the reply status is OK,
 * so a failed request leaves the caller untouched. Opening a gallery fills PhotoEditorModel before
 * its view is shown, and opening a plan first checks MainModel's open plans and capacity.
 */
using System;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MyDesignModel : Singleton<MyDesignModel>
{
    public Style curStyle;

    public SearchModel searchModel;

    protected override void Init()
    {
        // Starts with a Style whose Id is -1; SetStyle replaces it only when a style with the
        // clicked name exists.
        curStyle = new Style { Id = -1 };
        searchModel = new SearchModel();
    }

    public void OpenPic(HousePlanInfo info)
    {
        // The info is stored before the request, so the editor has it when the gallery arrives;
        // only a non-empty gallery opens the editor, with its first picture selected.
        Singleton<PhotoEditorModel>.Instance.info = info;

        APIHelper.GetHousePlanGallery(info.Id, (list, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                if (list != null && list.Count > 0)
                {
                    Singleton<PhotoEditorModel>.Instance.pics = list;
                    Singleton<PhotoEditorModel>.Instance.curPic = Singleton<PhotoEditorModel>.Instance.pics[0];

                    Singleton<UIManager>.Instance.ShowUI(UIType.PhotoEditorView);
                }
                else
                {
                    // An OK reply with a null or empty list shows a tip instead of an empty
                    // editor; a non-OK reply shows nothing here.
                    HTTPEvents.InfoTipsHandle(InfoStr.Empty_Pic);
                }
            }
        });
    }

    public void EditPlan(HousePlanInfo info)
    {
        // MyDesignView is hidden only once the edit view's show callback runs, whereas NewEditPlan
        // leaves the current view in place.
        Singleton<UIManager>.Instance.ShowUI(UIType.EditPlanView, () =>
        {
            Singleton<UIManager>.Instance.HideUI(UIType.MyDesignView);
        }, info);
    }

    public void NewEditPlan(HousePlanInfo info)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.EditPlanView, () =>
        {
        }, info);
    }

    public void OpenPlan(HousePlanInfo info)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign);
        // A plan whose Id matches one already open in MainModel is not opened again; the match is
        // by Id, not by reference.
        foreach (var item in Singleton<MainModel>.Instance.planInfos)
        {
            if (item.Id == info.Id)
            {
                HTTPEvents.InfoTipsHandle(InfoStr.Plan_Has_Open);
                return;
            }
        }
        // Only when MainModel reports spare capacity is the plan synced and then opened through
        // GlobalFunc.NewPlan.
        if (Singleton<MainModel>.Instance.CheckCapacity())
        {
            HousePlanHelper.Sync(info, () =>
            {
                GlobalFunc.NewPlan(info, null, true);
            });
        }
    }

    public void DecorationPlan(HousePlanInfo info)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.DecorationListView, () =>
        {
            Singleton<UIManager>.Instance.HideUI(UIType.MyDesignView);
        }, info);
    }

    public void CopyPlan(HousePlanInfo info, Action<HousePlanInfo> callback)
    {
        // A new GUID string is sent with each copy request, so two copies of the same plan carry
        // different flags.
        var flag = Guid.NewGuid().ToString();
        APIHelper.DoWaiting();
        APIHelper.CopyHousePlan(info.Id, flag, (copyInfo, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                if (callback != null)
                {
                    callback(copyInfo);
                }
            }
        });
    }

    public void Delete(HousePlanInfo info, Action callback)
    {
        // Delete, Canceltop, Top and Recover differ only in the action string sent with the plan
        // Id, and each calls back only on OK.
        APIHelper.ActionsHousePlan(info.Id, "delete", null, (e, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public void Canceltop(HousePlanInfo info, Action callback)
    {
        APIHelper.ActionsHousePlan(info.Id, "canceltop", null, (e, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public void Top(HousePlanInfo info, Action callback)
    {
        APIHelper.ActionsHousePlan(info.Id, "top", null, (e, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public void Recover(HousePlanInfo info, Action callback)
    {
        APIHelper.ActionsHousePlan(info.Id, "recover", null, (e, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public void DeletePlan(HousePlanInfo info, Action callback)
    {
        // A plan still open in MainModel cannot be trashed; List.Contains relies on HousePlanInfo
        // equality rather than the Id match OpenPlan uses.
        if (Singleton<MainModel>.Instance.planInfos.Contains(info))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Plan_Has_Open_To_Delete);
            return;
        }
        APIHelper.DoWaiting();
        APIHelper.ActionsHousePlan(info.Id, "movetotrash", null, (e, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public void RecycelBin()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.NewRecycleBinView);
    }

    public void SetStyle(GameObject go)
    {
        // The name comes from the first Text under the clicked object and is matched against
        // DecorateMenuModel's styles; an unknown name keeps curStyle.
        var style = go.GetComponentInChildren<Text>().text;
        var styleStyle =
            Singleton<DecorateMenuModel>.Instance.styles.Find(s => s.Name == style);
        if (styleStyle != null)
        {
            curStyle = styleStyle;
        }
    }

    public void ExportPlan(HousePlanInfo info, string path, string password = "")
    {
        // The locally stored plan, keyed by "houseplan" plus the Id, supplies the flag for the
        // fetch and is exported as it is if the server returns null.
        var hp = StorageHelper.Read<HousePlan>("houseplan" + info.Id);
        APIHelper.GetHousePlan(info.Id, hp.Flag, 0, (result, status) =>
        {
            if (result != null)
            {
                hp = result;
            }
            // The file bundles the user's OpenId, the password (empty by default), the info and
            // the plan into one binary at path.
            StorageHelper.SaveBinary(new HousePlanFile { DesignerId = UserHelper.OpenId, Password = password, Info = info, Plan = hp }, path);
            HTTPEvents.InfoTipsHandle("导出成功！");
        });
    }

    public void ExportWorksPlans(string id)
    {
        APIHelper.DoWaiting();
        APIHelper.DownloadWorkingDrawing(id, (file, status) =>
        {
            if (file != null)
            {
                // The file data is Base64 text, decoded and written only when the dialog returns a
                // non-empty path, so cancelling writes nothing.
                var path = FileBrowser.SaveFileDialog("方案施工图(*.dwg)\0*.dwg", "导出施工图", file.FileName);
                if (!string.IsNullOrEmpty(path))
                {
                    IOHandle.Save(Convert.FromBase64String(file.Data), path);
                }
            }
        });
    }
}
