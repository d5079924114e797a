using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图片裁剪: shows a picture under the crop frame; Confirm hands the cropped texture to
/// OnCompleted and closes, Cancel only closes.
/// </summary>
public class CropToolController : UIController
{
    public Action<Texture2D> OnCompleted;

    private CropToolControl cropTool;

    public CropToolController() : base(UIType.CropToolView, UILayer.Top, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        cropTool = view.GetComponentInChildren<CropToolControl>(true);
        UIClickListener.Get(view.transform.Find("Confirm").gameObject).ClickHandler = Confirm;
        UIClickListener.Get(view.transform.Find("Cancel").gameObject).ClickHandler = Cancel;
    }

    /// <summary>
    /// args: the picture (Texture2D), whether the frame keeps a fixed ratio, and the largest size
    /// of the result (Vector2). The picture goes into the RawImage that the crop frame reads.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        cropTool.transform.parent.parent.GetComponent<RawImage>().texture = (Texture2D)args[0];
        cropTool.ison = (bool)args[1];
        cropTool.maxSize = (Vector2)args[2];
    }

    private void Confirm(GameObject go)
    {
        Texture2D texture = cropTool.complete();
        Singleton<UIManager>.Instance.DestroyUI(UIType.CropToolView);
        if (OnCompleted != null)
        {
            OnCompleted(texture);
        }
    }

    private void Cancel(GameObject go)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.CropToolView);
    }
}
