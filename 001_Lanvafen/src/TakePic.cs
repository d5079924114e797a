/*
 * Loads a floor-plan image as a faded texture on this object's renderer and then opens the
 * plotting-scale view. The image comes either from a file picked in a dialog or from a path
 * downloaded via an event. Start registers both handlers and OnDestroy removes them. The static
 * isNewDesign flag chooses whether a new plan is created before the scale view opens, and the
 * coroutine clears it afterward.
 */
using System.Collections;
using UnityEngine;
using System;

using Lanvafen.MelvoVio.Models;

public class TakePic : MonoBehaviour
{
    public static bool isNewDesign;
    Renderer render;

    // Use this for initialization
    void Start()
    {
        EventDispatcher.AddListener(MyEventType.UploadButton, TakePhoto);
        // The render field is set after the listeners are registered. It must be assigned before
        // LoadTexture runs, because LoadTexture uses it.
        EventDispatcher.AddListener<string, HousePlanInfo>(MyEventType.DownLoadUnitMap, DownloadUnitMap);

        render = transform.GetComponent<Renderer>();
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveListener(MyEventType.UploadButton, TakePhoto);
        EventDispatcher.RemoveListener<string, HousePlanInfo>(MyEventType.DownLoadUnitMap, DownloadUnitMap);
    }

    void TakePhoto()
    {
        // The capacity check only applies when a new design is pending. When it fails, the error
        // is shown and the dialog never opens.
        if (isNewDesign && !Singleton<MainModel>.Instance.CheckCapacity())
        {
            HTTPEvents.ErrorHandle(-1, string.Format(InfoStr.Close_Plan_New, 3));
            return;
        }
        string oPenFileDir = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
        if (!string.IsNullOrEmpty(oPenFileDir))
        {
                TakePhotoFinished(oPenFileDir);
        }
    }

    void DownloadUnitMap(string path, HousePlanInfo info)
    {
        MJTextureLoader textureLoader = new MJTextureLoader();
        HTTPEvents.StartWaitingHandle();
        // A path containing "://" is treated as a full URL. Any other path gets picturePath
        // prepended.
        textureLoader.LoadTexture(path.Contains("://") ? path : Singleton<UIManager>.Instance.picturePath + path, tex =>
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign, null, true);
            // The flag must be set before StartCoroutine, because the coroutine reads it straight
            // away, before its first yield, to choose the new-plan branch.
            isNewDesign = true;
            StartCoroutine(GetPlottingScale(path,info));
			LoadTexture(tex);
			HTTPEvents.EndWaitingHandle(true);
        });
    }

    void TakePhotoFinished(string path)
    {
        if (string.IsNullOrEmpty(path))
            return;
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign, null, true);

        StartCoroutine(GetPlottingScale());
        LoadTexture(TextureHelper.LoadTexture(path));
    }

    void LoadTexture(Texture texture)
    {
        render.material.mainTexture = texture;
        Common.SetupMaterialWithBlendMode(render.material, BlendMode.Fade);
        render.enabled = true;
        Singleton<RoomManager>.Instance.RenderEnable(true);
        // Width follows the image's aspect ratio. For example, 1920x1080 gives an x scale of about
        // 1.78.
        transform.localScale = new Vector3(texture.width * 1f / texture.height, 1, 1);
    }

    IEnumerator GetPlottingScale(string texPath = null,HousePlanInfo info = null)
    {
        // Without a new design and with a main camera, only the camera size is reset and the scale
        // view opens.
        if (Camera.main && !isNewDesign)
        {
            (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).OrthographicSize = GlobalValue._2DCamera_Size;
            Singleton<UIManager>.Instance.ShowUI(UIType.PlottingScaleView, param:texPath);
        }
        else
        {
            if(info != null)
            {
                HousePlanHelper.Create(info);
                GlobalFunc.NewPlan(info);
            }
            else
                GlobalFunc.NewPlan();
            // Waits one frame after creating the plan before touching the layout camera and UI.
            yield return null;
            (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).OrthographicSize = GlobalValue._2DCamera_Size;
            Singleton<UIManager>.Instance.ShowUI(UIType.PlottingScaleView,param: texPath);
            isNewDesign = false;
        }
    }
}
