/*
 * Builds the toolbar's controller on the UIController base, and runs the plan-editing actions that
 * the view's buttons and inputs call. The copy-draw methods toggle, texture and size a background
 * plane from HousePlanHelper.PlanInfo's picture and scale. The height methods push a new floor
 * height out to the wall and doorway controllers of the current plan, which are looked up in
 * WallManager and DoorwayManager dictionaries keyed by plan id and then by element id.
 * HousePlanHelper is the shared state that all of these read.
 */
using UnityEngine;
public class ToolsController : UIController
{
    /// <summary>
    /// Registers the controller with the base class as the ToolsView UI, placed on the back layer
    /// at the last depth.
    /// </summary>
    public ToolsController()
        : base(UIType.ToolsView, UILayer.Back, UIDepth.LastDepth)
    {
    }

    /// <summary>
    /// Write-only; it only forwards the flag to the view, which swaps its 2D and 3D tool groups.
    /// </summary>
    public bool is3DView
    {
        set
        {
            (view as ToolsView).is3DView = value;
        }
    }

    public override void Refresh()
    {
        ToolsView s_ToolsView = view as ToolsView;
        s_ToolsView.RefreshUI();
    }

    /// <summary>
    /// Clears TakePic.isNewDesign before raising the upload event, so that whatever handles
    /// UploadButton sees the upload as a copy drawing rather than a new design.
    /// </summary>
    public static void UploadCopyDraw()
    {
        TakePic.isNewDesign = false;
        EventDispatcher.TriggerEvent(MyEventType.UploadButton);
    }

    /// <summary>
    /// Works as a toggle: a visible plane is hidden. A hidden plane either sends the user to upload
    /// when the plan has no picture, is shown again if its texture is already loaded, or has its
    /// texture fetched first.
    /// </summary>
    public static void ShowCopyDraw()
    {
        Renderer render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        if (!render.enabled)
        {
            if (string.IsNullOrEmpty(HousePlanHelper.PlanInfo.Picture))
                UploadCopyDraw();
            else
            {
                if (render.material.mainTexture == null)
                {
                    // The texture arrives through a callback, so the plane is enabled and sized
                    // only once the image has loaded, not when this method returns.
                    Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.CopyPic, HousePlanHelper.PlanInfo.Picture, (tex)=>
                        {
                            render.material.mainTexture = tex;
                            render.enabled = true;
                            Singleton<RoomManager>.Instance.RenderEnable(true);
                            // A scale of 0 means no scale is set yet, so the camera size is reset
                            // and the scale view opens on the picture instead of sizing the plane.
                            if (HousePlanHelper.PlanInfo.Scale == 0)
                            {
                                (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).OrthographicSize = GlobalValue._2DCamera_Size;
                                Singleton<UIManager>.Instance.ShowUI(UIType.PlottingScaleView, null, HousePlanHelper.PlanInfo.Picture);
                            }
                            else
                            {
                                // Sizes the plane from the picture's pixels and the plan scale.
                                // For example, a 1500×1000 texture with Scale 50 gives 1000/500 =
                                // 2, and a localScale of (3, 2, 2), which keeps the 3:2 aspect.
                                float scale = tex.height / (10 * HousePlanHelper.PlanInfo.Scale);
                                render.transform.localScale = new Vector3(scale * tex.width * 1f / tex.height, scale, scale);
                            }
                        }, false, Priority.Normal);
                }
                else
                {
                    render.enabled = true;
                }
            }
        }
        else
        {

            render.enabled = false;
        }
    }

    public static void ChangeCopyDrawAlpha(float alpha)
    {
        Renderer render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        render.material.color = new Color(1, 1, 1, alpha);
    }

    /// <summary>
    /// HousePlanHelper.FloorHeight is read as the current height here, so it must still hold the
    /// old value when this runs.
    /// </summary>
    public static void UpdateWallHeight(float height)
    {
        ViewHelper.Close();

        WallController wallController = null;
        WallSurfacesController wallSurfacesController = null;
        foreach (Lanvafen.MelvoVio.Models.Wall wall in HousePlanHelper.Plan.Walls)
        {
            // Walls taller than the new height, or exactly at the current floor height, are
            // changed. For example, raising the floor from 2.8 to 3.0 lifts walls at 2.8 but
            // leaves a 2.5 wall alone.
            if (wall.Height > height || wall.Height == HousePlanHelper.FloorHeight)
            {
                if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(wall.Id))
                {
                    wallController = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][wall.Id];
                    wallController.UpdateHeight(height);
                    wallSurfacesController = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][wall.WallFaceId];
                    wallSurfacesController.Model.Height = height;
                }
            }
        }
    }

    /// <summary>
    /// The usable opening height is the new height minus 0.1. A doorway more than 0.05 taller than
    /// that is deleted, and one whose top (size plus distance) passes it is moved down.
    /// </summary>
    public static void UpdateDoorWay(float height)
    {
        ViewHelper.Close();

        DoorwayController doorwayController = null;
        for (int i = 0, j = HousePlanHelper.Plan.Doorways.Count; i < j; i++)
        {
            doorwayController = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][HousePlanHelper.Plan.Doorways[i].Id];
            doorwayController.SetDockPosition(height);
            if (HousePlanHelper.Plan.Doorways[i].Size.Y - (height - .1f) > .05f)
            {
                doorwayController.Delete();
                // Steps i and j back by one, so that after a delete the same index is visited
                // again with a bound one lower.
                i--; j--;
            }
            else if (HousePlanHelper.Plan.Doorways[i].Size.Y + HousePlanHelper.Plan.Doorways[i].Distance > height - .1f)
            {
                // For example, with height 2.8 the limit is 2.7. A doorway of size 2.0 at distance
                // 0.9 reaches 2.9, so its distance becomes 0.7.
                doorwayController.Distance(height - .1f - HousePlanHelper.Plan.Doorways[i].Size.Y);
            }
        }
    }
}
