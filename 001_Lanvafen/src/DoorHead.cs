/*
 * Finds a doorway's box under the current plan's root and tags its "Buttom" and "Top" children
 * with a FrameItem and a WallItem; SetPamrm later writes one room id into both, so Init must run
 * first.
 */
using UnityEngine;
using WELDAREX.Extand;

internal class DoorHead
{
    GameObject box;
    string doorid;
    public DoorHead() { }
    public DoorHead(string id)
    {
        this.doorid = id;
        Init();
    }
    public void Init()
    {
        box = ExGameObject.FindChild(GameObject.Find("PlanRoot/" + Common.CurPlan.planid),"DoorwayBoxs/"+doorid+"/box");
        ExGameObject.FindChild(box, "Buttom").AddComponent<FrameItem>();
        ExGameObject.FindChild(box, "Top").AddComponent<WallItem>();
    }

    internal void SetPamrm(string roomid)
    {
        ExGameObject.FindChild(box,"Buttom").GetComponent<FrameItem>().roomid = roomid;
        ExGameObject.FindChild(box,"Top").GetComponent<WallItem>().roomid = roomid;
    }
}
