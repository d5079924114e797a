/*
 * Helpers behind the mini-map view in decorate mode. GetRoomCenter finds a free spot for a
 * sunlight control in a room. It turns the room's qualifying models into 2D rectangles, cuts the
 * room into a grid and asks GetPositionR for the best free block, retrying with a larger split
 * value. Calcule derives layout and walking-camera positions from the current plan. The instance
 * methods share copyPlan and copyRoomId: CopyDecorate records the source and PasteDecorate
 * consumes it, so a paste needs an earlier copy.
 */
using System.Collections;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;
using Room = Lanvafen.MelvoVio.Models.Room;

public class MiniModel
{
    /// <summary>
    /// Distance the walking camera steps back from the room centre along -Z in Calcule, capped at
    /// half the room depth.
    /// </summary>
    public static float navCameraOffset = 1f;

    /// <summary>
    /// Result of the latest GetPositionR pass in GetRoomCenter; a centre equal to
    /// GlobalValue.initVec2 means no free block was found.
    /// </summary>
    public static Rectangle positionR;
    /// <summary>
    /// Free blocks from the latest GetPositionR call that found any; a call that finds none leaves
    /// it unchanged.
    /// </summary>
    public static Rectangle[] debugboundG;

    private Lanvafen.MelvoVio.Models.HousePlan targetPlan;
    private string targetRoomId;
    /// <summary>
    /// Source of the next paste, set by CopyDecorate and cleared at the end of PasteDecorate; an
    /// empty copyRoomId means the whole plan was copied.
    /// </summary>
    private Lanvafen.MelvoVio.Models.HousePlan copyPlan;
    private string copyRoomId;

    /// <summary>
    /// 计算某房间的阳光控制插入位置
    /// </summary>
    public static Vector2 GetRoomCenter(string roomId)
    {
        Transform JZFloor = null;
        // The room's models are looked up under GlobalValue.JZ/Rooms. Every failure path returns
        // GlobalValue.initVec2, the same value GetPositionR uses as the centre of an unsuccessful
        // search.
        var JZRooms = GlobalValue.JZ.Find("Rooms");

        if (JZRooms)
            JZFloor = JZRooms.Find(roomId);

        if (JZFloor == null)
        {
            Debug.Log("error");
            return GlobalValue.initVec2;
        }

        var renderList = new List<Renderer>();
        var goods = HousePlanHelper.DecorateList(roomId);
        foreach (var good in goods)
        {
            // Only goods matching this layer, resource-type and height filter count as obstacles;
            // one such good with no model under the room ends the whole search.
            if (good.Layer == 10 && good.ResType == 11 && good.Size.Z > 1)
            {
                var model = JZFloor.Find(good.Id);
                if (model == null)
                {
                    return GlobalValue.initVec2;
                }

                renderList.Add(model.GetComponent<Renderer>());
            }
        }

        var renders = renderList.ToArray();

        if (renders == null || renders.Length == 0)
        {
            return GlobalValue.initVec2;
        }

        //获取模型大小
        var models = new List<Rectangle>();
        for (int i = 0; i < renders.Length; i++)
        {
            if (renders[i] == null)
            {
                continue;
            }

            var bound = renders[i].bounds;
            // Renderer bounds are in world space and extents are half sizes, so doubling gives
            // full width and depth, with world x/z mapped to the 2D x/y plane; extents 0.5 and 0.3
            // give a 1 by 0.6 rectangle.
            var rectangle = new Rectangle(bound.extents.x * 2, bound.extents.z * 2,
                new Vector2(bound.center.x, bound.center.z));
            models.Add(rectangle);
        }

        //获取指定房间 （长宽，中心点（屏幕中心点为0，0））
        var room = HousePlanHelper.Plan.Rooms.Find(m => m.Id == roomId);
        var src = new Rectangle(room.Size.X, room.Size.Y, (Vector2)room.MidVert);

        // 获取房间内墙多边形
        var polygon = Singleton<RoomManager>.Instance.GetRoomInner(room).ToArray();
        // The shorter room side drives the split value; a 4 by 6 room gives 4.
        float interval = room.Size.X < room.Size.Y ? room.Size.X : room.Size.Y;

        //逐层寻找 
        for (int i = 0; i < 3; i++)
        {
            //根据房间大小将房间分块，排除掉与模型相交的区域，在剩余区域找到与周边模型最大的作为阳光控制摆放位置
            positionR = GetPositionR(polygon, models, src, (int)(interval / (1.0f - 0.2f * i)));
            // Each pass divides by 1, 0.8, then 0.6, so a 4 by 6 room passes 4, 5 and 6 (4 / 0.6 =
            // 6.67, truncated) to Rectangle.Spilt; the loop stops at the first pass that finds a
            // free block.
            if (positionR.center != GlobalValue.initVec2)
            {
                break;
            }
        }

        // If all three passes fail, this is the initVec2 centre of GetPositionR's empty result.
        return positionR.center;
    }

    //寻找阳光控制的摆放区域
    private static Rectangle GetPositionR(Vector2[] polygon, List<Rectangle> rectangle, Rectangle src, int spiltNum)
    {
        // Starts as a zero-size rectangle at initVec2 so that a search with no free block is
        // recognisable by its centre.
        var temp = new Rectangle(0, 0, GlobalValue.initVec2);
        //根据房间大小将房间分块
        var spiltRectangle = Rectangle.Spilt(src, spiltNum);

        var newRectangle = new List<Rectangle>();
        //判断每一块是否与模型相交
        for (int i = 0; i < spiltRectangle.Length; i++)
        {
            //排除在房间范围外的
            if (!MyMathf.PointInPolygon(spiltRectangle[i].center, polygon))
                continue;

            // Blocks whose centre lies outside the inner wall polygon are skipped; a block is kept
            // only if it intersects none of the model rectangles, and the inner loop stops at the
            // first hit.
            int count = 0;
            for (int j = 0; j < rectangle.Count; j++)
            {
                if (spiltRectangle[i].intersection(rectangle[j]))
                {
                    count++;
                    break;
                }
            }

            //不相交的
            if (count == 0)
            {
                newRectangle.Add(spiltRectangle[i]);
            }
        }

        if (newRectangle.Count > 0)
        {
            debugboundG = newRectangle.ToArray();
            //拿到最大值
            var max = 0;
            var maxPos = 0;

            for (int i = 0; i < newRectangle.Count; i++)
            {
                var pos = newRectangle[i];
                // The count is of the four diagonal positions, offset by the block's own width and
                // height, that match the centre of another free block, compared with Unity's
                // Vector2 equality. The block with the most free diagonal neighbours wins.
                var bound = new[]
                {
                    new Vector2(pos.center.x - pos.width, pos.center.y + pos.height),
                    new Vector2(pos.center.x + pos.width, pos.center.y + pos.height),
                    new Vector2(pos.center.x - pos.width, pos.center.y - pos.height),
                    new Vector2(pos.center.x + pos.width, pos.center.y - pos.height)
                };
                var count = 0;

                //获得与周边模型相交的个数
                for (int j = 0; j < bound.Length; j++)
                {
                    if (newRectangle.Find(r => r.center == bound[j]) != null)
                    {
                        count++;
                    }
                }

                // The strict comparison keeps the earliest block on ties; if no block has a free
                // diagonal neighbour, maxPos stays 0 and the first free block is returned.
                if (max < count)
                {
                    max = count;
                    maxPos = i;
                }

                //如果找到了最大值，直接结束循环
                if (max == 4)
                {
                    break;
                }
            }

            temp = newRectangle[maxPos];
        }

        return temp;
    }

    /// <summary>
    /// 计算相机位置：户型包围盒的中心（半层高处）和尺寸；步行相机站在选中房间（未选中时取面积最大的房间）中心后退navCameraOffset处，朝向房间中心。
    /// 没有顶点或房间时相应的值保持不变
    /// </summary>
    public static void Calcule(ref Vector3 layoutCenter, ref Vector3 wanderCenter, ref Vector3 roomCenter, ref Vector2 layoutSize)
    {
        var plan = HousePlanHelper.Plan;
        if (plan.Vertexs.Count > 0)
        {
            var points = new Vector2[plan.Vertexs.Count];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = (Vector2)plan.Vertexs[i].Data;
            }
            Vector2 minVert, maxVert;
            // CalMidVert fills layoutSize; the bounding corners are discarded and the centre is
            // lifted to half the floor height.
            Vector2 mid = MyMathf.CalMidVert(points, out layoutSize, out minVert, out maxVert);
            layoutCenter = new Vector3(mid.x, HousePlanHelper.FloorHeight / 2, mid.y);
        }

        var room = plan.Rooms.Find(m => m.Id == DecorateMenuModel.curSelectRoomId);
        if (room == null)
        {
            foreach (var item in plan.Rooms)
            {
                // Falls back to the largest room by Size.X × Size.Y; on equal areas the earlier
                // room stays.
                if (room == null || item.Size.X * item.Size.Y > room.Size.X * room.Size.Y)
                {
                    room = item;
                }
            }
        }
        if (room == null)
        {
            return;
        }
        var center = (Vector2)room.MidVert;
        // roomCenter sits at floor level (y 0). With navCameraOffset 1 and a room 1.2 deep, the
        // step back is min(1, 0.6) = 0.6 along -Z.
        roomCenter = new Vector3(center.x, 0, center.y);
        //房间进深不足时只退到房间边上
        wanderCenter = roomCenter - new Vector3(0, 0, Mathf.Min(navCameraOffset, room.Size.Y / 2));
    }

    //装修打开筛选器
    public void OpenFilterDialog()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.FilterView);
    }

    /// <summary>
    /// 粘贴
    /// </summary>
    public void PasteDecorate()
    {
        if (copyPlan == null)  //未复制
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_CopyDecorate);
            return;
        }

        // The target is the current plan and selected room; an empty selection takes the
        // whole-plan branches.
        targetPlan = HousePlanHelper.Plan;
        targetRoomId = DecorateMenuModel.curSelectRoomId;

        if (!string.IsNullOrEmpty(targetRoomId))  //指定房间装修
        {
            if (!string.IsNullOrEmpty(copyRoomId))  //复制的是指定房间
            {
                // Pasting a room onto itself returns early without clearing the copy, so it can
                // still be pasted elsewhere.
                if (targetRoomId == copyRoomId)
                    return;

                var copyroom = copyPlan.Rooms.Find(m => m.Id == copyRoomId);
                if (copyroom != null)
                {
                    HousePlanHelper.CopyRoomDecorate(targetRoomId, copyRoomId, copyPlan); //粘贴复制的房间到指定房间
                }
                else
                {
                    //复制的房间在被复制的户型中已不存在
                    HTTPEvents.ErrorHandle(-1, InfoStr.Decorate_Source_Missing);  //提示复制失败，之前的复制信息清空
                }
            }
            else  //复制的是户型装修
            {
                var targetRoomName = targetPlan.Rooms.Find(m => m.Id == targetRoomId).Name;
                // A whole-plan copy is pasted into one room by matching room names. With no name
                // match nothing is pasted, but the copy is still cleared below.
                var copyroom = copyPlan.Rooms.Find(m => m.Name == targetRoomName);
                if (copyroom != null)
                {
                    //按名称匹配复制的房间在被复制的户型中是否存在
                    HousePlanHelper.CopyRoomDecorate(targetRoomId, copyroom.Id, copyPlan); //粘贴复制的房间到指定房间
                }
            }
        }
        else  //整户型装修
        {
            if (!string.IsNullOrEmpty(copyRoomId))  //复制的是指定房间
            {
                var copyroom = copyPlan.Rooms.Find(m => m.Id == copyRoomId);
                if (copyroom != null)
                {
                    HousePlanHelper.CopyRoomDecorate(targetRoomId, copyRoomId, copyPlan); //粘贴复制的房间到指定房间
                }
            }
            else //复制的是户型装修
            {
                // Pasting a plan onto a plan with the same Id returns early and keeps the copy.
                if (targetPlan.Id == copyPlan.Id)
                    return;

                HousePlanHelper.CopyPlanDecorate(copyPlan);
            }
        }

        // Every path that reaches here, including a missing source room, uses up the copy, so a
        // further paste shows the empty-copy error.
        targetPlan = copyPlan = null;
        targetRoomId = copyRoomId = string.Empty;
    }

    /// <summary>
    /// 复制
    /// </summary>
    public void CopyDecorate()
    {
        // Records the current plan and selection; an empty room id later routes PasteDecorate to
        // its whole-plan branches.
        copyPlan = HousePlanHelper.Plan;
        copyRoomId = DecorateMenuModel.curSelectRoomId;
    }

    public void OneKeyDecorate()
    {
        // StartCoroutine needs a MonoBehaviour, so the coroutine runs on the MiniMonoBehaviour
        // singleton.
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(YieldOneKeyDecorate());
    }

    IEnumerator YieldOneKeyDecorate()
    {
        // When the goods view is loaded, it is destroyed first and menu 0 opens 0.3 s later;
        // otherwise the menu opens at once, before the first yield.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.DecorateGoodsView))
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.DecorateGoodsView);

            yield return new WaitForSeconds(0.3f);
        }

        (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).GetDecorateMenu(0);
    }

    public void RotateDecorate()
    {
        EventDispatcher.TriggerEvent(MyEventType.RotateDecorate);
    }

    public void ClearDecorate()
    {
        // The prompt text depends on whether a room is selected, but the event carries
        // curSelectRoomId as read when the user confirms, after the box has closed.
        var content = string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId)
            ? MessageInfoStr.Clear_All_Renovation
            : MessageInfoStr.Clear_Select_Renovation;
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, content, MessageInfoStr.Clear,
            null, MessageInfoStr.Cancel, () =>
            {
                EventDispatcher.TriggerEvent<string>(MyEventType.ClearDecorate, DecorateMenuModel.curSelectRoomId);
            });
    }
}
