/*
 * Lets the user draw and edit a navigation route on colliders in the "DM" layer while the
 * recording state is Editting. Each left click extends the route along a NavMesh path from the
 * last point. Every new corner adds a NavNode to the current Navway, a pooled marker object and a
 * LineRenderer point. Markers, line points and nodes are kept in step by index and by marker names
 * that hold the node position as text, so dragging a marker updates both the line and its node.
 * Inserting on a segment, deleting the selected node or loading another route clears the view and
 * rebuilds it from the Navway's node list.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrawNodes : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke last; other code reaches the drawer through it.
    /// </summary>
    public static DrawNodes Instance;
    /// <summary>
    /// Colour of markers that are not selected. Pooled markers are reset to it, and the previously
    /// selected marker gets it back when another marker is moved.
    /// </summary>
    private Color changeColor = new Color(203 / 255.0f, 102 / 255.0f, 4 / 255.0f);
    /// <summary>
    /// 绘制的Line
    /// </summary>
    private LineRenderer lineRenderer;
    private RaycastHit m_HitInfo = new RaycastHit();  ///点击到的跟踪信息
    public Vector3[] GetPositon
    {
        get
        {
            Vector3[] positions = new Vector3[lineRenderer.positionCount];
            lineRenderer.GetPositions(positions);
            return positions;
        }
    }

    /// <summary>
    /// Line长度
    /// </summary>
    private int lengthOfLineRenderer = 0;

    /// <summary>
    /// Node结点的Vector3
    /// </summary>
    private List<GameObject> gameVector3;

    /// <summary>
    /// 上个结点的位置
    /// </summary>
    private Vector3 lastPoint;

    /// <summary>
    /// Inactive marker objects waiting to be reused by CreateNode.
    /// </summary>
    private Queue<GameObject> nodeQueue;

    private Transform nodePool;//存储池

    /// <summary>
    /// Parent of the visible markers; ClearNodes empties it back into the pool.
    /// </summary>
    private Transform nodeList;

    private Navway navway;

    private Material lineMateril;

    /// <summary>
    /// Node of the marker that was moved last; the Delete key removes this node.
    /// </summary>
    private NavNode curNavNode;

    private GameObject curPoint;//当前结点
    /// <summary>
    /// True while the add-node cursor is shown, so the cursor is switched only when the hover moves
    /// onto or off a segment, not on every frame.
    /// </summary>
    private bool isStandard = false;//是否显标准
    public bool IsStartDraw = true;//开始绘制

    private void Awake()
    {
        // Both containers are looked up as siblings of this object, so it must sit beside children
        // named NodePool and NodeList.
        nodePool = transform.parent.Find("NodePool");
        nodeList = transform.parent.Find("NodeList");
        lineMateril = Resources.Load<Material>("Line/Materils/line");
        lastPoint = Vector3.zero;
        Instance = this;
        // The LineRenderer is added here, and other methods fetch it again with GetComponent, so
        // Awake must run before any of them.
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.materials = new Material[1];
        lineRenderer.material = lineMateril;
        lineRenderer.materials[0].color = new Color(255 / 255.0f, 160 / 255.0f, 22 / 255.0f);
        lineRenderer.startWidth = 0.06f;
        lineRenderer.endWidth = 0.06f;
        lineRenderer.positionCount = 0;
        gameVector3 = new List<GameObject>();
        nodeQueue = new Queue<GameObject>();
        lineRenderer.sortingOrder = 1;
    }

    private void Update()
    {
        // A click that lands on the current UI view is ignored for the whole frame, so drawing,
        // inserting and deleting all stop.
        if(Input.GetMouseButtonDown(0) && UIUtility.IsHitUI(RecordManager.Instance.curView))
        {
            return;
        }
        if(RecordManager.Instance.curRecordStation != RecordStation.Editting)
        {
            return;
        }
        // StartDrawLine runs before MouseIconController, so the flag read here is the one the
        // previous frame's hover test left.
        if (IsStartDraw)
        {
            StartDrawLine();
        }
        MouseIconController();
        KeyDownDeleteNode();
    }

    /// <summary>
    /// 鼠标Icon变化
    /// </summary>
    private void MouseIconController()
    {
        // Hits are limited to 50 units and the DM layer. When nothing is hit, the cursor and the
        // flags keep their previous state.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out m_HitInfo, 50, 1 << LayerMask.NameToLayer("DM")))
        {
            NavNode lastPoint = null;
            if (navway.Nodes.Count != 0)
            {
                lastPoint = navway.Nodes[0];
            }
            // Each pair of consecutive nodes forms a segment tested in the plane. The loop starts
            // at 1, so lastPoint is always set when it is used, and with fewer than two nodes no
            // segment is tested.
            for (int i = 1; i < navway.Nodes.Count; i++)
            {
                Vector2 startPoint = Helper.Vec3ToVec2(lastPoint.Position);
                Vector2 endPoint = Helper.Vec3ToVec2(navway.Nodes[i].Position);
                Vector2 centerPoint = Helper.Vec3ToVec2(m_HitInfo.point);
                if (MyMathf.PointInLineSegment(startPoint, endPoint, centerPoint))
                {//是否点在起点和终点之间
                    if(!isStandard)
                    {
                        Cursor.SetCursor(RecordManager.Instance.cursoradd, new Vector2(0, 20), CursorMode.Auto);
                        isStandard = true;
                    }
                    // Index i puts the new node between nodes i-1 and i. On the first frame over a
                    // segment IsStartDraw is still true, so this call returns without adding; from
                    // the next frame on, a click inserts a node.
                    MouseClickAddNode(centerPoint, i);
                    IsStartDraw = false;
                    return;
                }
                lastPoint = navway.Nodes[i];
            }
            // Leaving every segment restores the normal cursor and turns click drawing back on.
            if(isStandard)
            {
                Cursor.SetCursor(RecordManager.Instance.cursor, new Vector2(0, 20), CursorMode.Auto);
                isStandard = false;
                IsStartDraw = true;
            }
        }
        
    }

    /// <summary>
    /// Del删除指定结点
    /// </summary>
    private void KeyDownDeleteNode()
    {
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            // The marker and line point disappear only because everything is rebuilt from the node
            // list, which is the one source that is kept.
            navway.Nodes.Remove(curNavNode);
            ClearNodes();
            FillNodesInfo(navway);
        }
    }

    ///添加结点
    public void MouseClickAddNode(Vector3 v3, int i)
    {
        if (IsStartDraw)
            return;
        Debug.Log("添加结点");
        if (Input.GetMouseButtonDown(0))
        {
            NavNode navNode = new NavNode();
            // The hovered point arrives as a 2D plane position widened to Vector3, so its second
            // component becomes z, and the height comes from the current recording height.
            navNode.Position = navNode.Position = new Vector3(v3.x, RecordManager.Instance.CurHight, v3.y);
            navway.Nodes.Insert(i, navNode);
            ClearNodes();
            FillNodesInfo(navway);
        }
    }

    public void UpdatePositon(GameObject game)
    {
        if (gameVector3.Contains(game))
        {
            if (curPoint != null)
            {
                curPoint.GetComponent<MeshRenderer>().material.color = changeColor;
            }
            curPoint = game;
            var index = gameVector3.IndexOf(game);
            // A marker's index in gameVector3 equals the index of its line point, because
            // DrawNewLine adds one of each together.
            lineRenderer.SetPosition(index, game.transform.position);

            for (int i = 0; i < navway.Nodes.Count; i++)
            {
                // Nodes are matched to their marker objects by comparing the position's string
                // form with the object's name. The node keeps its recorded height, and the name
                // is rewritten after every move, or the next drag would find no match.
                if(navway.Nodes[i].Position.ToString() == game.name)
                {
                    navway.Nodes[i].Position = new Vector3(game.transform.position.x, navway.Nodes[i].Position.Y, game.transform.position.z);
                    curNavNode = navway.Nodes[i];
                    game.name = navway.Nodes[i].Position.ToString();
                    break;
                }
            }
            // The moved marker turns black to show it is selected; the previously selected marker
            // was reverted above.
            ChangeObjColor(game);
        }
    }

    private void ChangeObjColor(GameObject obj)
    {
        obj.GetComponent<MeshRenderer>().material.color = Color.black;
    }

    public void FillNodesInfo(Navway navway)
    {
        // The given Navway becomes the route that later clicks append to.
        this.navway = navway;
        lineRenderer = GetComponent<LineRenderer>();
        Vector3 temp = Vector3.zero;
        foreach (var item in navway.Nodes)
        {
            // With isRecord false, markers and line points are drawn without adding nodes, since
            // the nodes already exist. DrawNewLine keeps each one-point array whole.
            DrawNewLine(new Vector3[] { item.Position }, false);
            // After the loop, lastPoint is the final node flattened to height 0, so the next click
            // continues the route from there. An empty Navway leaves lastPoint at its cleared
            // value.
            lastPoint = new Vector3(item.Position.X, 0, item.Position.Z);
        }

    }

    /// <summary>
    /// 绘制
    /// </summary>
    private void StartDrawLine()
    {
        lineRenderer = GetComponent<LineRenderer>();
        Vector3 temp = Vector3.zero;
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out m_HitInfo, 50, 1 << LayerMask.NameToLayer("DM")))
        {
            // A zero lastPoint means there is no route yet (ClearNodes sets it), so the first
            // click places one point without a path.
            if (lastPoint == Vector3.zero)
            {
                DrawNewLine(new Vector3[] { m_HitInfo.point }, true);
            }
            else
            {
                var path = new UnityEngine.AI.NavMeshPath();
                // The path runs from the previously clicked point to the new hit, across all
                // NavMesh areas.
                UnityEngine.AI.NavMesh.CalculatePath(lastPoint, m_HitInfo.point, UnityEngine.AI.NavMesh.AllAreas, path);
                bool isContainPoint = JudgeAllowPass(path.corners);
                if(!isContainPoint)
                {
                    return;
                }
                // Each corner after the first becomes a node. For example, corners A, B and C,
                // with A the previous point, add nodes for B and C.
                DrawNewLine(path.corners, true);
            }
            // The raw hit, including its height, is stored as the start of the next path.
            lastPoint = m_HitInfo.point;//最后的位置是鼠标位置
        }

    }

    /// <summary>
    /// 判断这条线是否是允许画的
    /// </summary>
    /// <param name="pathCorner"></param>
    private bool JudgeAllowPass(Vector3[] pathCorner)
    {
        foreach (var item in pathCorner)
        {
            // The path reaches the click only if some corner matches the hit exactly in x and z;
            // height is ignored. If the path stops short or is empty, no corner matches, and the
            // click is rejected with an error message.
            if (item.x == m_HitInfo.point.x && item.z == m_HitInfo.point.z)
            {
                return true;//已经找到了
            }
        }
        //提示不可以生成直线
        HTTPEvents.ErrorHandle(-1, InfoStr.Not_Draw);
        return false;
    }

    //绘制新的线
    public void DrawNewLine(Vector3[] vector, bool isRecord)
    {
        List<Vector3> templist = new List<Vector3>(vector);
        // Path corners start at the previous point, which already has a marker, so the first
        // corner is dropped. A one-element array is kept, which is how single points are added.
        if (templist.Count > 1)
        {
            //去掉第一个
            templist.RemoveAt(0);
        }
        // The position count grows before any writes, because SetPosition needs an existing index,
        // and lengthOfLineRenderer is the next free index. For example, 3 points plus corners A, B
        // and C give 5 points, with the new ones written at 3 and 4.
        lineRenderer.positionCount = lineRenderer.positionCount + templist.Count;
        foreach (var v3 in templist)
        {
            if (isRecord)
            {
                NavNode navNode = new NavNode();
                navNode.Position = new Vector3(v3.x, RecordManager.Instance.CurHight, v3.z);
                navNode.Speed = RecordManager.Instance.CurSpeed;
                navway.Nodes.Add(navNode);
            }

            GameObject temp = CreateNode();
            // Markers and line points are drawn at a fixed height of 1.7, while the model node
            // stores the recording height; the marker is named after the node.
            temp.transform.position = new Vector3(v3.x, 1.7f, v3.z);
            // The name must equal the node position's ToString for UpdatePositon to find the node.
            // For recorded points it uses the node just added, with the recording height;
            // otherwise it uses the given position, cast so both branches format through the same
            // type.
            temp.name = (isRecord ? navway.Nodes[navway.Nodes.Count - 1].Position : (IVector3)v3).ToString();
            gameVector3.Add(temp);
            lineRenderer.SetPosition(lengthOfLineRenderer, new Vector3(v3.x, 1.7f, v3.z));
            lengthOfLineRenderer++;
        }
    }

    /// <summary>
    /// 清空线
    /// </summary>
    public void ClearNodes()
    {
        // Only the view state is reset. The Navway's nodes stay, so callers can rebuild with
        // FillNodesInfo.
        gameVector3.Clear();
        lastPoint = Vector3.zero;
        lineRenderer.positionCount = 0;
        lengthOfLineRenderer = 0;
        for (int i = nodeList.childCount - 1; i > -1; i--)
        {
            // Index 0 is used every time because EnqueuePool moves the child under the pool and
            // the rest shift down; the loop simply runs childCount times.
            EnqueuePool(nodeList.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// 创建对象，获取一个
    /// </summary>
    /// <returns></returns>
    public GameObject CreateNode()
    {
        GameObject genObject;
        // A pooled marker is reused when one exists, otherwise the prefab is instantiated; either
        // way the marker is parented under NodeList and shown.
        if (nodeQueue.Count > 0) genObject = nodeQueue.Dequeue();
        else
        {
            var prefab = Resources.Load<GameObject>("Perfab/Node");
            genObject = GameObject.Instantiate(prefab);
        }
        genObject.transform.parent = nodeList;
        genObject.gameObject.SetActive(true);
        return genObject;
    }

    /// <summary>
    /// 进入池子,回收
    /// </summary>
    public void EnqueuePool(GameObject obj)
    {
        nodeQueue.Enqueue(obj);
        obj.transform.parent = nodePool;
        // The colour is reset to the unselected one so that a reused marker never shows as
        // selected.
        obj.GetComponent<MeshRenderer>().material.color = changeColor;
        obj.SetActive(false);
    }

    /// <summary>
    /// 删除之间的线，并添加一条新的线
    /// </summary>
    /// <param name="lastPosition"></param>
    /// <param name="nextPostion"></param>
    public void DeleteLineAddPosition(Vector3 lastPosition, Vector3 nextPostion)
    {
        var path = new UnityEngine.AI.NavMeshPath();
        UnityEngine.AI.NavMesh.CalculatePath(lastPosition, nextPostion, UnityEngine.AI.NavMesh.AllAreas, path);
    }
}
