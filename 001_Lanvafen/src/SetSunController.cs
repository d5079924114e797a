/*
 * Resident controller for the sun-direction marker: it positions the marker view and, when shown,
 * makes sure the plan has a sun light before placing the marker from it.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public class SetSunController : UIController 
{
    public SetSunController() : base(UIType.SetSunView, UILayer.Back, UIDepth.Forward) {
        resident = true;
    }

    protected override void SetView() {
        SetPosition(GlobalValue.initVec2);
    }
    public void SetPosition(Vector2 calmpPos) {
        if (view != null) {
            (view as SetSunView).SetPos(calmpPos);
        }
    }
    public void Display(bool isDispaly) {
        view.gameObject.SetActive(isDispaly);
        if (isDispaly) {
            if (HousePlanHelper.Plan.SunLight == null || HousePlanHelper.Plan.SunLight.Position == null)
            {
                // The default (1, 0) equals the zero-degree direction, so the marker starts on the
                // right end of its ellipse.
                HousePlanHelper.Plan.SunLight = new SunLight() { Time = 9, Position = new IVector2(1f, 0f) };
            }
            (view as SetSunView).SetPos((Vector2)HousePlanHelper.Plan.SunLight.Position);
        }
    }
}
