/*
 * Lets the user draw and edit paving areas on the chosen face. Each frame a mouse ray onto the
 * paving layer gives a plan point, and the static State decides whether Update draws a slot
 * polyline, rubber-bands a rectangle or circle, or selects and drags existing areas. Drawing
 * collects sides in PavingGenerator's sideList and then asks the generator to build the area.
 * Dragging classifies the pressed collider by its parent, asks the generator to prepare a move,
 * feeds it the offset from the press point every frame and commits on release. The static face
 * fields stay set until EndPaving clears them.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// 拼花(铺装)的绘制：在所选的面上画线开槽、画矩形或圆形区域，交给PavingGenerator生成铺装区域。
/// 挂在2D父物体上，进入拼花时启用
/// </summary>
public class AreaDraw : MonoBehaviour
{
    /// <summary>
    /// 当前绘制方式
    /// </summary>
    public static DrawAreaState State = DrawAreaState.none;

    /// <summary>
    /// 所在面上的门窗洞(墙面拼花时新区域不能压到洞口)
    /// </summary>
    public static List<Vector2[]> doorAreaV = new List<Vector2[]>();

    /// <summary>
    /// 所在面第一块(底层)区域的顶点
    /// </summary>
    public static Vector2[] firstAreaV;

    /// <summary>
    /// 这个面是否是第一次铺装(刚生成底层区域)
    /// </summary>
    public static bool firstPaving;

    /// <summary>
    /// 圆周上的点数
    /// </summary>
    private const int CircleSegments = 48;

    /// <summary>
    /// 按下与松开相距小于这个距离(米)时不算画出了形状
    /// </summary>
    private const float MinSize = 0.05f;

    /// <summary>
    /// 按下后移动超过这个距离(米)才算拖动
    /// </summary>
    private const float DragDistance = 0.05f;

    /// <summary>
    /// Parent of all temporary helper lines, so ResetHelperLine can remove them together by
    /// destroying its children.
    /// </summary>
    private Transform helperParent;
    private Material helplineMat;
    private LineRenderer helperLine;
    private bool hasStart;
    private Vector2 startPos;

    /// <summary>
    /// 按下的区域、顶点或边的物体，及它所属的区域id
    /// </summary>
    private RaycastHit hit;
    /// <summary>
    /// Null whenever nothing draggable is pressed; besides gating EditUpdate, it lets Update keep
    /// running while the pointer crosses UI during a drag.
    /// </summary>
    private GameObject pressObj;
    private string pressAreaId;
    /// <summary>
    /// Vertices returned by the generator's Prepare call in BeginDrag; they are handed back to
    /// EdgeMove while dragging and to the Drag*Action call on release.
    /// </summary>
    private List<Vertex> dragForm;

    private void Awake()
    {
        helperParent = new GameObject("AreaHelper").transform;
        helperParent.SetParent(transform, false);
        // Loaded once here; each helper line gets its own copy in CreateHelperLine.
        helplineMat = Resources.Load<Material>("Line/Materials/helpline");
    }

    /// <summary>
    /// 开始拼花：args[0]为所选的面(地面、顶面或墙面的物体)，为它生成或找回底层区域
    /// </summary>
    public static void BeginPaving(params object[] args)
    {
        // Leaves any draw or drag mode before the face's bottom area is built or found again.
        State = DrawAreaState.none;
        Singleton<PavingGenerator>.Instance.GenerateFirstArea((GameObject)args[0]);
    }

    /// <summary>
    /// 以center为圆心、过start的圆周上的点，从start开始逆时针
    /// </summary>
    public static Vector3[] CirclePoints(Vector2 center, Vector2 start)
    {
        Vector3[] points = new Vector3[CircleSegments];
        Vector2 radius = start - center;
        for (int i = 0; i < CircleSegments; i++)
        {
            float angle = 2 * Mathf.PI * i / CircleSegments;
            // Rotates the radius vector by angle with the 2D rotation matrix, so i = 0 gives start
            // itself; with centre (0,0) and start (1,0), i = 12 gives angle π/2 and the point
            // (0,1).
            Vector2 offset = new Vector2(radius.x * Mathf.Cos(angle) - radius.y * Mathf.Sin(angle), radius.x * Mathf.Sin(angle) + radius.y * Mathf.Cos(angle));
            points[i] = Helper.Vec2ToVec3(center + offset, 0);
        }
        return points;
    }

    private void Update()
    {
        // A press over UI is ignored, but once pressObj is set a drag goes on even while the
        // pointer passes over UI.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && pressObj == null)
            return;
        Vector2 point;
        // Frames where the ray misses the paving layer do nothing, so a press or release made
        // there is not seen.
        if (!PlanPoint(out point))
            return;
        if (State == DrawAreaState.drawline)
        {
            DrawLineUpdate(point);
        }
        else if (State == DrawAreaState.drawrect || State == DrawAreaState.drawcircle)
        {
            DrawShapeUpdate(point);
        }
        else
        {
            // State none and all three drag states land here.
            EditUpdate(point);
        }
    }

    /// <summary>
    /// 鼠标所指的铺装面上的平面坐标
    /// </summary>
    private bool PlanPoint(out Vector2 point)
    {
        point = Vector2.zero;
        // The hit is kept in the field so that EditUpdate can read which collider was pressed.
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << GlobalValue.layerToPH))
            return false;
        point = Helper.Vec3ToVec2(hit.point);
        // The generator may adjust point before it is used.
        Singleton<PavingGenerator>.Instance.ClickPosCheck(ref point);
        return true;
    }

    /// <summary>
    /// 不在绘制时：点一下区域选中它，拖动区域、顶点(圆的顶点改半径)或边改变区域；底层区域不能拖动。
    /// 松开时拖动无效(盖住整个底层区域或超出底层区域)则撤销
    /// </summary>
    private void EditUpdate(Vector2 point)
    {
        if (Input.GetMouseButtonDown(0))
        {
            Transform parent = hit.collider.transform.parent;
            bool isArea = parent == DataController.Instance.AreasParent;
            // An area collider sits directly under AreasParent and carries the area id as its own
            // name. A vertex or side handle sits under a per-area object named by the id, which in
            // turn sits under the vertex or side parent.
            bool isHandle = parent.parent == DataController.Instance.AreaVertexsParent || parent.parent == DataController.Instance.AreaSidesParent;
            pressAreaId = isArea ? hit.collider.name : parent.name;
            // The bottom area, and anything that is neither an area nor a handle, leaves pressObj
            // null, so it can be neither dragged nor selected.
            pressObj = (isArea || isHandle) && pressAreaId != Singleton<PavingGenerator>.Instance.GetFirstArea().Id ? hit.collider.gameObject : null;
            startPos = point;
            return;
        }
        if (pressObj == null)
            return;
        if (Input.GetMouseButton(0))
        {
            // Moving up to DragDistance keeps the press a click; crossing it switches State to a
            // drag state once, after which this test no longer passes.
            if (State == DrawAreaState.none && Vector2.Distance(point, startPos) > DragDistance)
            {
                BeginDrag();
            }
            DragUpdate(point);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (State == DrawAreaState.none)
            {
                // A release without a drag selects the pressed area.
                Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][pressAreaId].Select();
            }
            else
            {
                EndDrag(point);
            }
            pressObj = null;
        }
    }

    private void BeginDrag()
    {
        PavingGenerator generator = Singleton<PavingGenerator>.Instance;
        Transform parent = pressObj.transform.parent;
        // Uses the same classification as the press: the pressed object's parent chooses between
        // moving the whole area, a vertex or an edge.
        if (parent == DataController.Instance.AreasParent)
        {
            State = DrawAreaState.dragrect;
            dragForm = generator.PrepareAreaMove(HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == pressAreaId));
        }
        else if (parent.parent == DataController.Instance.AreaVertexsParent)
        {
            State = DrawAreaState.dragpoint;
            // For a vertex, the generator decides whether it belongs to a circle; a circle is then
            // resized rather than reshaped.
            dragForm = generator.CheckVertexOrCircleMove(pressObj.name, pressAreaId) ? generator.PrepareCircleMove(pressObj.name, pressAreaId) : generator.PrepareVertexMoveSelf(pressObj.name, pressAreaId);
        }
        else
        {
            State = DrawAreaState.dragline;
            dragForm = generator.PrepareEdgeMove(pressObj.name, pressAreaId);
        }
    }

    private void DragUpdate(Vector2 point)
    {
        PavingGenerator generator = Singleton<PavingGenerator>.Instance;
        if (State == DrawAreaState.dragrect)
        {
            // The offset is measured from the press point, not from the last frame: pressing at
            // (1,1) with the mouse now at (1.3,1) passes (0.3,0).
            generator.AreaMove(point - startPos);
        }
        else if (State == DrawAreaState.dragpoint)
        {
            if (generator.CheckVertexOrCircleMove(pressObj.name, pressAreaId))
                generator.CircleMove(point);
            else
                generator.VertexMoveSelf(pressObj.name, point);
        }
        else if (State == DrawAreaState.dragline)
        {
            generator.EdgeMove(point, point - startPos, dragForm);
        }
        generator.UpdataDrag();
    }

    private void EndDrag(Vector2 point)
    {
        PavingGenerator generator = Singleton<PavingGenerator>.Instance;
        if (State == DrawAreaState.dragrect)
            generator.DragAreaAction(dragForm, point - startPos);
        else if (State == DrawAreaState.dragpoint)
            generator.DragVertexAction(dragForm);
        else
            generator.DragWallAction(dragForm, point - startPos);
        // When EffectiveDrag returns true, one undo step is rolled back.
        if (generator.EffectiveDrag())
        {
            HousePlanHelper.UndoRedo.StepRollback(1);
        }
        generator.MoveInfoClear();
        generator.DrawDone();
        // The area's mesh is rebuilt after every drag, whether or not a step was rolled back.
        Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][pressAreaId].ResetMesh();
        // Returning to none makes the next press start as a click again.
        State = DrawAreaState.none;
    }

    /// <summary>
    /// 画线开槽：左键依次点出折线，右键结束并切开区域
    /// </summary>
    private void DrawLineUpdate(Vector2 point)
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A click within MinSize of the last point adds no side, but the line still restarts
            // from there.
            if (hasStart && Vector2.Distance(startPos, point) > MinSize)
            {
                Singleton<PavingGenerator>.Instance.AddSide(new MyVector2<Vector2>(startPos, point));
                // Pins the finished segment's helper line at the click before a new line starts
                // from it.
                helperLine.SetPosition(1, Helper.Vec2ToVec3(point, HousePlanHelper.FloorHeight));
            }
            startPos = point;
            hasStart = true;
            helperLine = CreateHelperLine(point);
        }
        else if (Input.GetMouseButtonDown(1) && hasStart)
        {
            // The slot is cut only when at least one side was added; a right click after a single
            // point just clears the helpers.
            if (Singleton<PavingGenerator>.Instance.sideList.Count > 0)
            {
                Singleton<PavingGenerator>.Instance.GenerateInciseArea();
                Singleton<PavingGenerator>.Instance.DrawDone();
            }
            ResetHelperLine(true);
        }
        else if (hasStart)
        {
            // Between clicks, the end of the current helper line follows the mouse.
            helperLine.SetPosition(1, Helper.Vec2ToVec3(point, HousePlanHelper.FloorHeight));
        }
    }

    /// <summary>
    /// 画矩形、圆形：按下定一角(圆心)，拖动，松开定对角(圆周上的点)
    /// </summary>
    private void DrawShapeUpdate(Vector2 point)
    {
        if (Input.GetMouseButtonDown(0))
        {
            startPos = point;
            hasStart = true;
            helperLine = CreateHelperLine(point);
        }
        else if (Input.GetMouseButtonUp(0) && hasStart)
        {
            // start is copied before ResetHelperLine clears the helpers and hasStart.
            Vector2 start = startPos;
            ResetHelperLine(true);
            // Both the x and the y extent must reach MinSize, for circles as well: a drag from
            // (0,0) to (1,0.02) is dropped.
            if (Mathf.Abs(point.x - start.x) < MinSize || Mathf.Abs(point.y - start.y) < MinSize)
                return;
            if (State == DrawAreaState.drawcircle)
            {
                Singleton<PavingGenerator>.Instance.GenerateCircleArea(start, point);
                return;
            }
            Vector2[] corners = RectCorners(start, point);
            for (int i = 0; i < 4; i++)
            {
                // Sides run from corner i to corner i+1, and i = 3 wraps to corner 0, which closes
                // the rectangle.
                Singleton<PavingGenerator>.Instance.AddSide(new MyVector2<Vector2>(corners[i], corners[(i + 1) % 4]));
            }
            Singleton<PavingGenerator>.Instance.GenerateRectArea();
        }
        else if (hasStart)
        {
            Vector2[] outline = State == DrawAreaState.drawcircle ? CircleOutline(startPos, point) : RectCorners(startPos, point);
            // One extra position repeats the first point so the outline is drawn closed: 5
            // positions for a rectangle, 49 for a circle.
            helperLine.positionCount = outline.Length + 1;
            for (int i = 0; i <= outline.Length; i++)
            {
                helperLine.SetPosition(i, Helper.Vec2ToVec3(outline[i % outline.Length], HousePlanHelper.FloorHeight));
            }
        }
    }

    private static Vector2[] RectCorners(Vector2 a, Vector2 b)
    {
        // Corners run in order round the rectangle: for a (0,0) and b (2,1) they are (0,0), (2,0),
        // (2,1), (0,1).
        return new Vector2[] { a, new Vector2(b.x, a.y), b, new Vector2(a.x, b.y) };
    }

    private static Vector2[] CircleOutline(Vector2 center, Vector2 point)
    {
        Vector3[] points = CirclePoints(center, point);
        Vector2[] outline = new Vector2[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            outline[i] = Helper.Vec3ToVec2(points[i]);
        }
        return outline;
    }

    private LineRenderer CreateHelperLine(Vector2 start)
    {
        GameObject go = new GameObject("L");
        go.transform.SetParent(helperParent, false);
        go.layer = GlobalValue.layerTo2D;
        LineRenderer line = go.AddComponent<LineRenderer>();
        line.positionCount = 2;
        line.startWidth = 0.05f;
        line.endWidth = 0.05f;
        line.material = new Material(helplineMat);
        line.SetPosition(0, Helper.Vec2ToVec3(start, HousePlanHelper.FloorHeight));
        // Both ends start at the click; callers later move position 1, or reset positionCount, as
        // the mouse moves.
        line.SetPosition(1, Helper.Vec2ToVec3(start, HousePlanHelper.FloorHeight));
        return line;
    }

    /// <summary>
    /// 清除辅助线；clearAll时同时丢掉还没生成区域的边
    /// </summary>
    public void ResetHelperLine(bool clearAll)
    {
        // Every helper line is removed, including the finished segments of a slot polyline.
        foreach (Transform t in helperParent)
        {
            Destroy(t.gameObject);
        }
        helperLine = null;
        hasStart = false;
        if (clearAll)
        {
            // With clearAll, sides collected for a slot or rectangle that has not yet become an
            // area are discarded too.
            Singleton<PavingGenerator>.Instance.sideList.Clear();
        }
    }

    /// <summary>
    /// 退出当前绘制方式
    /// </summary>
    public void Close()
    {
        ResetHelperLine(true);
        State = DrawAreaState.none;
    }

    /// <summary>
    /// 结束拼花
    /// </summary>
    public void EndPaving()
    {
        Close();
        Singleton<PavingGenerator>.Instance.MoveInfoClear();
        // These statics outlive the component, so they are cleared here before the next face is
        // paved.
        doorAreaV.Clear();
        firstAreaV = null;
        firstPaving = false;
    }
}
