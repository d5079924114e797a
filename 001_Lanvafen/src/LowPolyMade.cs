/// <summary>
/// 物理贴纸制作
/// </summary>
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class LowPolyMade : MonoBehaviour
{
    /// <summary>
    /// Static, and found in Start: the first Camera under Views/GoodsView, inactive ones included.
    /// Every pick and drag ray is cast from it.
    /// </summary>
    static Camera m_Camera;
    /// <summary>
    /// 底图
    /// </summary>
    static GameObject map;

    /// <summary>
    /// 是否绘制
    /// </summary>
    public static bool isCrossDraw = false;

    /// <summary>
    /// 坐标轴对齐辅助线材质
    /// </summary>
    Material helplineMat;

    /// <summary>
    /// 坐标轴对齐辅助线坐标
    /// </summary>
    Vector3[] alignX;
    /// <summary>
    /// Two endpoints each for the x and z alignment guides. MovePosCheck rebuilds both arrays on
    /// every call, so a guide with no snap stays at two zero points.
    /// </summary>
    Vector3[] alignZ;

    /// <summary>
    /// 制作括号点
    /// </summary>
    GameObject pointPrefab;

    /// <summary>
    /// 光标
    /// </summary>
    public Texture2D myCursor;
    int cursorWidth;
    int cursorHeight;

    /// <summary>
    /// 坐标轴对齐线
    /// </summary>
    LineRenderer[] alignLine;

    /// <summary>
    /// hit, plane and offset are set when a drag starts and read on every DragFunc, keeping the
    /// grab point under the cursor.
    /// </summary>
    RaycastHit hit;
    Plane plane;
    Vector3 offset;
    GameObject go;

    /// <summary>
    /// 拖拽对象
    /// </summary>
    public GameObject showInfoObj;

    /// <summary>
    /// 拖动
    /// </summary>
    public static bool draging;

    static MadeState state;

    /// <summary>
    /// The cursor size is read from the loaded texture, so "Line/Textures/cursor" must exist under
    /// Resources.
    /// </summary>
    void Awake()
    {
        pointPrefab = Resources.Load<GameObject>("Line/Prefabs/quad");
        helplineMat = Resources.Load<Material>("Line/Materials/helpline");
        myCursor = Resources.Load<Texture2D>("Line/Textures/cursor");

        cursorWidth = myCursor.width;
        cursorHeight = myCursor.height;

        State = MadeState.none;
    }

    void Start()
    {
        m_Camera = GameObject.Find("Views").transform.Find("GoodsView").GetComponentsInChildren<Camera>(true)[0];

        // The two alignment guides are the LineRenderers on the first two children of HelpObj3D:
        // index 0 draws alignX and index 1 draws alignZ.
        alignLine = new LineRenderer[2];
        Transform wallVert = GlobalValue._2DParent.Find("HelpObj3D");
        for (int i = 0; i < 2; i++)
        {
            Transform pT = wallVert.GetChild(i);
            alignLine[i] = pT.GetComponent<LineRenderer>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Keyboard shortcuts run first. Then exactly one mouse branch runs per frame, and the
        // guides are redrawn only while dragging.
        GetInput();
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
            Physics.Raycast(ray, out hit);

            if (hit.transform == null)
            {
                return;
            }
            // A pick counts only when the hit collider's parent is a poly root. InstantiatePoly
            // names that root by the poly id, which is also the dictionary key.
            if (LowPolyManager.Instance.polys.ContainsKey(hit.transform.parent.name))
            {
                showInfoObj = hit.transform.parent.gameObject;
                draging = true;
                // Dragging happens on a horizontal plane through the hit point. offset is the grab
                // point minus the object position, so the object does not jump to the cursor.
                plane = new Plane(Vector3.up, hit.point);
                float dist;
                plane.Raycast(ray, out dist);
                offset = ray.GetPoint(dist) - showInfoObj.transform.position;
                // Camera control is off for the whole drag and turned back on at release.
                CameraControl.Instance.EnableBehaviour = false;
            }
        }
        else if (Input.GetMouseButton(0))
        {
            DragFunc();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // On release, the final position goes to the poly's controller. Done then clears the
            // guides and refreshes sizes before the selection is dropped.
            if (showInfoObj == null)
                return;
            LowPolyManager.Instance.UpdatePosition(showInfoObj);
            Done();
            draging = false;
            showInfoObj = null;
            CameraControl.Instance.EnableBehaviour = true;
        }
        else
        {
            // With no button held, DragFunc still runs. A poly just handed over by SeletObj
            // therefore follows the pointer until the button is pressed and released.
            DragFunc();
        }

        if (draging)
        {
            DisplayAlign();
        }
    }

    /// <summary>
    /// 临时函数
    /// </summary>
    void GetInput()
    {
        // Keys map to type codes 0 to 70 passed to CreatePoly. A and C fire on key down; B, D, E,
        // F, G and Q fire on key up.
        if (Input.GetKeyDown(KeyCode.A))
        {
            GetPrefabPoly(0, Input.mousePosition);
        }
        else if (Input.GetKeyUp(KeyCode.B))
        {
            GetPrefabPoly(10, Input.mousePosition);
        }
        else if (Input.GetKeyDown(KeyCode.C))
        {
            GetPrefabPoly(20, Input.mousePosition);
        }
        else if (Input.GetKeyUp(KeyCode.D))
        {
            GetPrefabPoly(30, Input.mousePosition);
        }
        else if (Input.GetKeyUp(KeyCode.E))
        {
            GetPrefabPoly(40, Input.mousePosition);
        }
        else if (Input.GetKeyUp(KeyCode.F))
        {
            GetPrefabPoly(50, Input.mousePosition);
        }
        else if (Input.GetKeyUp(KeyCode.G))
        {
            GetPrefabPoly(60, Input.mousePosition);
        }
        else if (Input.GetKeyUp(KeyCode.Q))
        {
            GetPrefabPoly(70, Input.mousePosition);
        }
    }

    /// <summary>
    /// Moves the held object to where the ray meets the drag plane, minus the grab offset, after
    /// MovePosCheck snapping. Nothing moves when the ray misses the plane.
    /// </summary>
    void DragFunc()
    {
        if (Input.GetMouseButtonDown(1))
        {
        }

        if (showInfoObj)
        {
            Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
            float dist;
            if (plane.Raycast(ray, out dist))
            {
                Vector3 v3Pos = ray.GetPoint(dist) - offset;
                v3Pos = MovePosCheck(v3Pos);
                showInfoObj.transform.position = v3Pos;
            }
        }
    }

    public void GetPrefabPoly(int id, Vector3 mousePosition)
    {
        // Creation is refused with a tip while State is anything other than none or while an
        // object is already held. Otherwise a fresh GUID becomes the new poly's id.
        if (State != MadeState.none || showInfoObj != null)
        {
            HTTPEvents.InfoTipsHandle(InfoStr.Drawing_Forbid_Operation);
            return;
        }

        string newid = GUIDUtility.GUID;
        LowPolyManager.Instance.CreatePoly(newid, id);
    }

    /// <summary>
    /// Snaps a candidate position against every other poly, per axis. Centres within 0.2 are
    /// aligned. Failing that, a gap within 0.2 of edge contact is closed, and guide endpoints are
    /// recorded at the matching corners. Later polys in the list can override earlier snaps.
    /// polysSize must hold an entry for the held object and for every other poly.
    /// </summary>
    Vector3 MovePosCheck(Vector3 pos)
    {
        alignX = new Vector3[2];
        alignZ = new Vector3[2];
        foreach (Lanvafen.MelvoVio.Models.LowPoly item in LowPolyPlanHelper.Plan.LowPolys)
        {
            if (item.Id == showInfoObj.name)
                continue;
            Vector3 size = LowPolyPlanHelper.polysSize[showInfoObj.name];
            Vector3 itemsize = LowPolyPlanHelper.polysSize[item.Id];
            // Centre distance at which the two footprints just touch on x. Example: widths 1 and 2
            // give 1.5. With the item at X = 0 and pos.x = 1.6, |1.6 - 1.5| = 0.1 < 0.2, so pos.x
            // becomes 1.5.
            float offset = (size.x + itemsize.x) * 0.5f;
            //x误差
            if (Mathf.Abs(item.Position.X - pos.x) < 0.2f)
            {
                pos = new Vector3(item.Position.X, pos.y, pos.z);
            }
            else if (Mathf.Abs(Mathf.Abs(item.Position.X - pos.x) - offset) < 0.2f)
            {
                // A negative difference means the dragged object is on the +x side. It is placed
                // at item.X + offset, and the guide joins the facing corners on the z side the
                // object lies toward.
                if (item.Position.X - pos.x < 0)//在item右边
                {
                    pos = new Vector3(item.Position.X + offset, pos.y, pos.z);

                    if (item.Position.Z - pos.z < 0)
                    {
                        alignX[0] = new Vector3(item.Position.X + itemsize.x * 0.5f, 0.05f, item.Position.Z - itemsize.z * 0.5f);
                        alignX[1] = new Vector3(pos.x - size.x * 0.5f, 0.05f, pos.z + size.z * 0.5f);
                    }
                    else
                    {
                        alignX[0] = new Vector3(item.Position.X + itemsize.x * 0.5f, 0.05f, item.Position.Z + itemsize.z * 0.5f);
                        alignX[1] = new Vector3(pos.x - size.x * 0.5f, 0.05f, pos.z - size.z * 0.5f);
                    }
                }
                else
                {
                    pos = new Vector3(item.Position.X - offset, pos.y, pos.z);

                    if (item.Position.Z - pos.z < 0)
                    {
                        alignX[0] = new Vector3(item.Position.X - itemsize.x * 0.5f, 0.05f, item.Position.Z - itemsize.z * 0.5f);
                        alignX[1] = new Vector3(pos.x + size.x * 0.5f, 0.05f, pos.z + size.z * 0.5f);
                    }
                    else
                    {
                        alignX[0] = new Vector3(item.Position.X - itemsize.x * 0.5f, 0.05f, item.Position.Z + itemsize.z * 0.5f);
                        alignX[1] = new Vector3(pos.x + size.x * 0.5f, 0.05f, pos.z - size.z * 0.5f);
                    }
                }
            }

            // The same test on z, run after the x snap, so the x position it sees is already
            // snapped.
            offset = (size.z + itemsize.z) * 0.5f;
            //z误差
            if (Mathf.Abs(item.Position.Z - pos.z) < 0.2f)
            {
                pos = new Vector3(pos.x, pos.y, item.Position.Z);
            }
            else if (Mathf.Abs(Mathf.Abs(item.Position.Z - pos.z) - offset) < 0.2f)
            {
                if (item.Position.Z - pos.z < 0)//在item上面
                {
                    pos = new Vector3(pos.x, pos.y, item.Position.Z + offset);
                    if (item.Position.X - pos.x < 0)
                    {
                        alignZ[0] = new Vector3(item.Position.X - itemsize.x * 0.5f, 0.05f, item.Position.Z + itemsize.z * 0.5f);
                        alignZ[1] = new Vector3(pos.x + size.x * 0.5f, 0.05f, pos.z - size.z * 0.5f);
                    }
                    else
                    {
                        alignZ[0] = new Vector3(item.Position.X + itemsize.x * 0.5f, 0.05f, item.Position.Z + itemsize.z * 0.5f);
                        alignZ[1] = new Vector3(pos.x - size.x * 0.5f, 0.05f, pos.z - size.z * 0.5f);
                    }
                }
                else
                {
                    pos = new Vector3(pos.x, pos.y, item.Position.Z - offset);
                    if (item.Position.X - pos.x < 0)
                    {
                        alignZ[0] = new Vector3(item.Position.X - itemsize.x * 0.5f, 0.05f, item.Position.Z - itemsize.z * 0.5f);
                        alignZ[1] = new Vector3(pos.x + size.x * 0.5f, 0.05f, pos.z + size.z * 0.5f);
                    }
                    else
                    {
                        alignZ[0] = new Vector3(item.Position.X + itemsize.x * 0.5f, 0.05f, item.Position.Z - itemsize.z * 0.5f);
                        alignZ[1] = new Vector3(pos.x - size.x * 0.5f, 0.05f, pos.z + size.z * 0.5f);
                    }
                }
            }
        }

        return pos;
    }

    void DisplayAlign()
    {
        alignLine[0].SetPositions(alignX);
        alignLine[1].SetPositions(alignZ);
    }

    /// <summary>
    /// 新建对象拖动
    /// </summary>
    /// <param name="obj"></param>
    public void SeletObj(GameObject obj)
    {
        // Done runs first so polysSize includes the new poly before any drag check reads it. The
        // poly starts at the floor hit point with zero grab offset, so it then tracks the pointer.
        Done();
        Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
        // Only the 2D floor layer is hit, within 100 units. A miss leaves hit.transform null, so
        // the name is logged only on a hit.
        if (Physics.Raycast(ray, out hit, 100, 1 << GlobalValue.layerTo2D))
            Debug.Log(hit.transform.name);
        obj.transform.localPosition = hit.point;

        go = obj;

        showInfoObj = go;
        draging = true;
        plane = new Plane(Vector3.up, hit.point);
        float dist;
        plane.Raycast(ray, out dist);
        offset = ray.GetPoint(dist) - obj.transform.position;
        CameraControl.Instance.EnableBehaviour = false;
    }

    //操作完成
    void Done()
    {
        // LineRenderer positions are zeroed so the guides vanish. Sizes are re-measured because
        // moving or adding a poly changes the bounds that snapping reads.
        alignLine[0].SetPositions(new Vector3[2] { Vector3.zero, Vector3.zero });
        alignLine[1].SetPositions(new Vector3[2] { Vector3.zero, Vector3.zero });
        LowPolyPlanHelper.UpdatePolysSize();
    }

    public static MadeState State
    {
        get { return state; }
        set { state = value; }
    }

    /// <summary>
    /// Must run before any poly is created, since it creates the plan that CreatePoly and the size
    /// checks read. args[0] is the backdrop prefab. Its copy goes on the 2D layer, which is the
    /// only layer SeletObj's ray can hit, and is scaled 50 by 50 across x–z.
    /// </summary>
    public static void BeginModelling(params object[] args)
    {
        LowPolyPlanHelper.Create();

        map = Instantiate(args[0] as GameObject) as GameObject;
        map.transform.parent = LowPolyManager.Instance.madePolyParent;
        map.transform.localScale = new Vector3(50, 1, 50);
        map.layer = GlobalValue.layerTo2D;
    }
}
