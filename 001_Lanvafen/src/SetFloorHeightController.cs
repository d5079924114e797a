using Lanvafen.MelvoVio.Models;

/// <summary>
/// Shows the floor-height input and applies a new floor height to the plan's walls and doorways.
/// </summary>
public class SetFloorHeightController : UIController
{
    public SetFloorHeightController() : base(UIType.SetFloorHeightView, UILayer.Back, UIDepth.Forward)
    {
        // Resident, so the view stays around and Display only toggles it on and off.
        resident = true;
    }

    public void Display(bool isDispaly)
    {
        view.gameObject.SetActive(isDispaly);

        if (isDispaly)
        {
            (view as SetFloorHeightView).SetHeight(HousePlanHelper.FloorHeight);
        }
    }

    /// <summary>
    /// Sets walls taller than the new height, or exactly at the current FloorHeight, to that
    /// height, together with their wall-surface model. Example: FloorHeight 2.9, new 2.6: walls of
    /// 3.0 and 2.9 become 2.6, a 2.0 wall stays.
    /// </summary>
    public static void UpdateWallHeight(float height)
    {
        ViewHelper.Close();

        WallController wallC = null;
        WallSurfacesController wsC = null;

        foreach (var wall in HousePlanHelper.Plan.Walls)
        {
            if (wall.Height > height || wall.Height == HousePlanHelper.FloorHeight)
            {
                if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(wall.Id))
                {
                    wallC = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][wall.Id];
                    wallC.UpdateHeight(height);
                    wsC = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][wall.WallFaceId];
                    wsC.Model.Height = height;
                }
            }
        }
    }

    /// <summary>
    /// Keeps doorways below the new height minus 0.1. Example: height 2.6 gives limit 2.5; a 2.6
    /// doorway exceeds it by 0.1, more than 0.05, and is deleted; a 2.0 doorway at distance 0.8
    /// reaches 2.8 and is moved to distance 0.5.
    /// </summary>
    public static void UpdateDoorWay(float height)
    {
        ViewHelper.Close();

        DoorwayController doorway = null;
        for (int i = 0, j = HousePlanHelper.Plan.Doorways.Count; i < j; i++)
        {
            doorway = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][HousePlanHelper.Plan.Doorways[i].Id];
            doorway.SetDockPosition(height);
            if (HousePlanHelper.Plan.Doorways[i].Size.Y - (height - .1f) > 0.05f)
            {
                doorway.Delete();
                // Steps back i and j so that, with this entry removed from Doorways, the element
                // now at index i is visited next.
                i--;
                j--;
            }
            else
            {
                if (HousePlanHelper.Plan.Doorways[i].Size.Y + HousePlanHelper.Plan.Doorways[i].Distance > height - .1f)
                {
                    doorway.Distance(height - .1f - HousePlanHelper.Plan.Doorways[i].Size.Y);
                }
            }
        }
    }

}
