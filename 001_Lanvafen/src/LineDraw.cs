/*
 * Handles the mouse and keyboard input for the 2D floor-plan editor on every frame. It covers
 * drawing walls as polylines or rectangles, and dragging vertices, walls, rooms, doorways and
 * structural parts. Update branches on the static State: the two drawing states go to DrawLine or
 * DrawRectUpdate. Otherwise a mouse press raycasts to pick showInfoObj, DragFunc turns movement
 * into a drag state, and release commits the drag through DataController before State returns to
 * none. The alignment checks write displayAlignX, displayAlignY and align, which AlignPoint, the
 * drag code and OnGUI's guide lines then read. Helper lines and point tips made while drawing live
 * under drawLineParent and drawVertexParent, and ResetHelperLine destroys them.
 */
using Lanvafen.MelvoVio;
using System.Collections.Generic;
using UnityEngine;
using System;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// Needs GlobalValue._2DParent to hold children named drawLineParent, drawVertexParent and HelpObj,
/// and HelpObj to have at least four children. Each of those needs a LineRenderer and a child named
/// chicun with a ChiCunController.
/// </summary>
public class LineDraw : MonoBehaviour
{
    /// <summary>
    /// Grows by 1.5 per second in UpdateLinePos; while it is between 1 and 2 the typed length shows
    /// a trailing caret, and above 2 it resets to 0.
    /// </summary>
    public static float cursorTime = 0;
    /// <summary>
    /// Lower bound on how far apart two clicks must be in DrawLine. The camera-scaled distance 0.05
    /// * orthographicSize only takes over once orthographicSize is above 6.
    /// </summary>
    private static float boxcolliderSafeDistance = 0.3f;
    /// <summary>
    /// Copied back into DataController.alignRange when left Control is released; holding Control
    /// sets that range to 0.
    /// </summary>
    public const float alignRange = 0.5f;
    #region props
    /// <summary>
    /// Backing field of State. Assigning it directly skips the cursor and raycast-blocking changes
    /// that the property setter makes.
    /// </summary>
    public static DrawState state;
    public static DrawState State
    {
        get
        {
            return state;
        }

        set
        {
            state = value;

            // The OS cursor is hidden only in the two drawing states; OnGUI then paints myCursor
            // in its place.
            if (state == DrawState.drawline || state == DrawState.drawrect)
            {
                Cursor.visible = false;
            }
            else
            {
                Cursor.visible = true;
            }

            // While any drawing or drag state is active, the main and mini views stop catching
            // raycasts, so the pointer reaches the plan through them.
            if (state != DrawState.none)
            {
                Singleton<UIManager>.Instance.GetController(UIType.MainView).View.ViewGroup.blocksRaycasts = false;
                Singleton<UIManager>.Instance.GetController(UIType.MiniView).View.ViewGroup.blocksRaycasts = false;
            }
            else
            {
                // The views are only re-enabled when MainView is loaded, because Awake already
                // sets State to none and the UI may not exist yet at that point.
                if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
                {
                    Singleton<UIManager>.Instance.GetController(UIType.MainView).View.ViewGroup.blocksRaycasts = true;
                    Singleton<UIManager>.Instance.GetController(UIType.MiniView).View.ViewGroup.blocksRaycasts = true;
                }
            }
        }
    }
    /// <summary>
    /// When true, UpdateLinePos sends the free end through AlignCrossPoint, which keeps the segment
    /// horizontal or vertical from startPos.
    /// </summary>
    public static bool isCrossDraw;
    /// <summary>
    /// Name of the vertex collider being dragged. It is empty when no vertex drag is running and is
    /// cleared on every left-button release.
    /// </summary>
    public static string curVertexId;
    #endregion

    #region fields
    private Transform drawVertexParent;
    private Transform drawLineParent;
    private Material helplineMat;
    private Texture alignX;
    private Texture alignY;
    private Camera m_Camera;
    private GameObject pointPrefab;
    private GameObject currentPoint;
    /// <summary>
    /// Start and current end of the wall segment being drawn, in plan coordinates (world x and z).
    /// GlobalValue.initVec2 means "not set yet".
    /// </summary>
    public Vector2 startPos;
    public Vector2 endPos;
    private float lastClickTime;
    private LineRenderer line;
    private ChiCunController chicun;
    /// <summary>
    /// Corners of the rectangle preview. rectline[i] and rectchicun[i] draw the edge from corner i
    /// to corner (i + 1) % 4.
    /// </summary>
    private Vector2[] rectVert;
    private LineRenderer[] rectline;
    private ChiCunController[] rectchicun;
    private bool displayAlignX;
    private bool displayAlignY;
    /// <summary>
    /// Snap target. x is only meaningful while displayAlignX is true, and y only while
    /// displayAlignY is true.
    /// </summary>
    private Vector2 align;
    /// <summary>
    /// Object pressed on, or the object just created by GetPrefabHouse. While it is non-null, a
    /// press on a pickable object is in progress.
    /// </summary>
    public GameObject showInfoObj;
    private RaycastHit hit;
    /// <summary>
    /// Holds plan coordinates in Update, DragFunc and rectangle drawing, but screen pixels in
    /// DrawLine, where it is set from Input.mousePosition.
    /// </summary>
    private Vector2 lastMousePos;
    /// <summary>
    /// True when the pressed vertex should rotate its group through AngleMove rather than move on
    /// its own through VertexMove; decided when the drag starts.
    /// </summary>
    private bool angleMove;

    /// <summary>
    /// Vertices prepared when a drag starts and handed to the matching DataController drag action
    /// on release.
    /// </summary>
    public List<Vertex> VertexMoves;

    public Texture2D myCursor;
    int cursorWidth;
    int cursorHeight;

    /// <summary>
    /// True from the first drag frame until the button is released; other classes read it through
    /// the static field.
    /// </summary>
    public static bool draging;
    /// <summary>
    /// Set when GetPrefabHouse creates a room. On release, if EffectiveDrag returns true, that room
    /// is deleted instead of rolling back an undo step.
    /// </summary>
    private bool dragDraw;
    /// <summary>
    /// Reset to 0 when a doorway drag is released.
    /// </summary>
    public static float selflength = 0;
    /// <summary>
    /// Screen position where the right button went down. A right release within 5 pixels of it ends
    /// drawing, so a right-drag does not.
    /// </summary>
    private Vector3 rightKeyPos;
    /// <summary>
    /// Digits typed as the length of the current segment, with at most 5 characters.
    /// </summary>
    public string inputString = string.Empty;
    /// <summary>
    /// Object created by GetPrefabHouse. A right click during the drag deletes it only while
    /// showInfoObj is still this object.
    /// </summary>
    private GameObject go;
    private bool control;
    /// <summary>
    /// In rectangle mode, true after the first corner is placed and before the second.
    /// </summary>
    private bool newLine;
    #endregion

    #region system message
    void Awake()
    {
        // Both parents must exist, because the helper lines and point tips made while drawing are
        // parented under them.
        drawLineParent = GlobalValue._2DParent.Find("drawLineParent");
        drawVertexParent = GlobalValue._2DParent.Find("drawVertexParent");

        pointPrefab = Resources.Load<GameObject>("Line/Prefabs/quad");
        helplineMat = Resources.Load<Material>("Line/Materials/helpline");
        alignX = Resources.Load<Texture>("Line/Textures/alignX");
        alignY = Resources.Load<Texture>("Line/Textures/alignY");
        myCursor = Resources.Load<Texture2D>("Line/Textures/cursor");
        // The cursor size is cached so that OnGUI can place the texture without reading it every
        // frame.
        cursorWidth = myCursor.width;
        cursorHeight = myCursor.height;
        // Goes through the setter, so the OS cursor is shown; UI raycast blocking is only restored
        // if MainView is already loaded.
        State = DrawState.none;
        Singleton<DataGenerator>.Instance.Clear();
    }

    void Start()
    {
        // Every screen-to-world conversion in this class goes through the layout camera, apart
        // from the orthographicSize thresholds, which read Camera.main.
        m_Camera = CameraControl.Instance.GetCamera(CameraView.LayoutView);
        isCrossDraw = false;
        curVertexId = string.Empty;
        // initVec2 marks the positions as unset; PCNewLine, iOSNewLine and DrawRectUpdate test
        // against it.
        endPos = startPos = lastMousePos = GlobalValue.initVec2;
        displayAlignX = displayAlignY = false;
        align = new Vector2(GlobalValue.initVec2.x, GlobalValue.initVec2.y);
        rectVert = new Vector2[4];
        rectline = new LineRenderer[4];
        rectchicun = new ChiCunController[4];

        // The four HelpObj children are the shared rectangle preview edges and their dimension
        // labels.
        Transform helpObj = GlobalValue._2DParent.Find("HelpObj");
        for (int i = 0; i < 4; i++)
        {
            Transform t = helpObj.GetChild(i);
            rectline[i] = t.GetComponent<LineRenderer>();
            rectchicun[i] = t.transform.Find("chicun").GetComponent<ChiCunController>();
        }
        // Line drawing reuses the first rectangle label as its own dimension label.
        chicun = rectchicun[0];
        showInfoObj = null;
        VertexMoves = new List<Vertex>();

        rightKeyPos = new Vector2();
        inputString = string.Empty;
        control = false;
    }

    void OnEnable()
    {
        // The Clear event resets both the global data and this class's helper lines; OnDisable and
        // OnDestroy remove the same four listeners.
        EventDispatcher.AddListener<int, Vector3>(MyEventType.GetPrefabHouse, GetPrefabHouse);
        EventDispatcher.AddListener<bool>(MyEventType.Clear, GlobalValue.Clear);
        EventDispatcher.AddListener<bool>(MyEventType.Clear, ResetHelperLine);
        EventDispatcher.AddListener(MyEventType.SwitchUnit, SwitchUnit);
    }

    void OnDisable()
    {
        EventDispatcher.RemoveListener<int, Vector3>(MyEventType.GetPrefabHouse, GetPrefabHouse);
        EventDispatcher.RemoveListener<bool>(MyEventType.Clear, GlobalValue.Clear);
        EventDispatcher.RemoveListener<bool>(MyEventType.Clear, ResetHelperLine);
        EventDispatcher.RemoveListener(MyEventType.SwitchUnit, SwitchUnit);
    }
    #endregion

    #region private method
    private void GetInput()
    {
        if (m_Camera.enabled)
        {
            // Room name labels are hidden once the camera zooms out past an orthographic size of
            // 12.
            if (m_Camera.orthographicSize > 12)
            {
                Singleton<UIManager>.Instance.uiBack.Find("RoomName").gameObject.SetActive(false);
            }
            else
            {
                Singleton<UIManager>.Instance.uiBack.Find("RoomName").gameObject.SetActive(true);
            }

            // Holding left Control sets DataController.alignRange to 0, and releasing it restores
            // alignRange (0.5). Keys are only read while the layout camera is enabled.
            if (Input.GetKeyDown(KeyCode.LeftControl))
            {
                control = true;
                DataController.alignRange = 0;
            }
            if (Input.GetKeyUp(KeyCode.LeftControl))
            {
                control = false;
                DataController.alignRange = alignRange;
            }
        }
    }
    void Update()
    {
        GetInput();
        // Clicks over UI are ignored unless GuideController.guide is set.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && !GuideController.guide)
        {
            return;
        }
        if (State == DrawState.drawline)
        {
            // While drawing, any selection and info view are dropped every frame so that picking
            // cannot start alongside drawing.
            showInfoObj = null;
            ViewHelper.Close();
            DrawLine();
        }
        else if (State == DrawState.drawrect)
        {
            showInfoObj = null;
            ViewHelper.Close();
            DrawRectUpdate();
        }
        else
        {
            // Picking and dragging only run once at least one wall exists.
            if (Singleton<DataController>.Instance.WallsParent != null && Singleton<DataController>.Instance.WallsParent.childCount > 0)
            {
                if (Input.GetMouseButtonDown(0))//按下
                {
                    // The vertex view is closed on every press.
                    Singleton<VertexManager>.Instance.CloseView();

                    // A non-null showInfoObj here was set by GetPrefabHouse. Keeping it lets the
                    // press confirm the placement instead of picking something new.
                    if (showInfoObj)
                    {
                        return;
                    }
                    // Casts 20 units against the DM and 2D layers. lastMousePos stores the press
                    // point in plan coordinates for later click and drag thresholds.
                    if (Physics.Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out hit, 20, (1 << GlobalValue.layerToDM | 1 << GlobalValue.layerTo2D)))
                    {
                        lastMousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
                        Transform t = hit.collider.transform.parent;
                        // Only hits whose parent is one of DataController's plan containers become
                        // pickable.
                        if (t == Singleton<DataController>.Instance.VertexsParent
                            || t == Singleton<DataController>.Instance.WallsParent
                            || t == Singleton<DataController>.Instance.DoorwayParent
                            || t == Singleton<DataController>.Instance.RoomsParent
                            || t == Singleton<DataController>.Instance.StructuralPartParent
                            )
                        {
                            showInfoObj = hit.collider.gameObject;
                        }
                        // Hits on JZ's Floor are mapped to a room. An object named "floor" is
                        // ignored; otherwise the first six characters of its name are removed and
                        // the rest is looked up under RoomsParent.
                        if (GlobalValue.JZ && t == GlobalValue.JZ.Find("Floor"))
                        {
                            showInfoObj = hit.collider.gameObject;
                            if (showInfoObj.name == "floor")
                            {
                                showInfoObj = null;
                                return;
                            }
                            string n = showInfoObj.name.Remove(0, 6);
                            Transform t1 = Singleton<DataController>.Instance.RoomsParent.Find(n);
                            if (t1 != null)
                            {
                                showInfoObj = t1.gameObject;
                            }
                            else
                            {
                                showInfoObj = null;
                            }
                        }
                    }
                    else
                    {
                        // Pressing on empty space goes through the setter, which also restores UI
                        // raycast blocking.
                        State = DrawState.none;
                    }
                }
                else if (Input.GetMouseButton(0))//按住
                {
                    DragFunc();
                }

                else if (Input.GetMouseButtonUp(0))//弹起
                {
                    Vector2 pos2 = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
                    if (showInfoObj)
                    {
                        // Counts as a click, not a drag, when the squared movement is below 0.01 *
                        // orthographicSize. For example, size 10 gives 0.1, so about 0.32 plan
                        // units.
                        if ((pos2 - lastMousePos).sqrMagnitude < 0.01f * Camera.main.orthographicSize)
                        {
                            ViewHelper.Close();
                            ISelect s = Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name);
                            if (s != null)
                            {
                                // A wall shows its AB markers before selection unless copySetting
                                // is on.
                                if (s is WallController && !GlobalValue.copySetting)
                                {
                                    (s as WallController).ShowAB();
                                }
                                s.Select();
                            }
                        }
                    }

                    if (State != DrawState.none)
                    {
                        if (State == DrawState.dragRect)
                        {
                            // Room and wall drags receive the total displacement since the press;
                            // a vertex drag commits only from VertexMoves.
                            Singleton<DataController>.Instance.DragRoomAction(VertexMoves, pos2 - lastMousePos);
                        }
                        else if (State == DrawState.dragpoint)
                        {
                            Singleton<DataController>.Instance.DragVertexAction(VertexMoves);
                        }
                        else if (State == DrawState.dragline)
                        {
                            Singleton<DataController>.Instance.DragWallAction(VertexMoves, pos2 - lastMousePos);
                        }
                        else if (State == DrawState.dragwidget)
                        {
                            // Doorways are looked up per plan id and then by object name.
                            DoorwayController dc = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][showInfoObj.name];
                            dc.MoveEndAction();
                        }

                        //检查是否为有效的拖动并保存记录
                        if (state != DrawState.dragwidget && state != DrawState.dragStructuralPart)
                        {
                            // When EffectiveDrag returns true, the drag is undone: a room just
                            // placed by GetPrefabHouse is deleted, otherwise one undo step is
                            // rolled back. When it returns false, DataGenerator.MoveUpdate is
                            // called.
                            bool index = Singleton<DataController>.Instance.EffectiveDrag();
                            if (index)
                            {
                                if (dragDraw)
                                {
                                    draging = false;
                                    Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][go.name].Delete();
                                }
                                else
                                {
                                    HousePlanHelper.UndoRedo.StepRollback(1);
                                }
                            }
                            else
                            {
                                Singleton<DataGenerator>.Instance.MoveUpdate();
                            }

                            draging = false;
                            dragDraw = false;
                            displayAlignX = displayAlignY = false;

                            // After any vertex, wall or room drag, the vertex set, the vertex list
                            // used for alignment, the room areas and the move info are all
                            // refreshed.
                            Singleton<VertexManager>.Instance.DrawDownVertexSet();
                            Singleton<DataGenerator>.Instance.UpdateAllVertexList();
                            Singleton<DataController>.Instance.UpdateArea();
                            Singleton<DataController>.Instance.MoveInfoClear();
                        }
                        else if (state == DrawState.dragStructuralPart)
                        {
                            draging = false;
                            displayAlignX = displayAlignY = false;

                            // A structural part is checked for attachment where it was dropped,
                            // then the part midpoints are updated.
                            Singleton<StructuralPartManager>.Instance.parts[HousePlanHelper.PlanInfo.Id][showInfoObj.name].AttachCheck();
                            Singleton<DataGenerator>.Instance.UpdateStructuralPartMid();
                        }
                        else
                        {
                            // The remaining case is a doorway drag, already finished above by
                            // MoveEndAction.
                            draging = false;
                            selflength = 0;
                        }

                        go = null;
                        if (State == DrawState.none)
                        {
                            ViewHelper.Close();
                            Singleton<WallManager>.Instance.CloseAB();
                            Singleton<VertexManager>.Instance.CloseView();
                        }
                        else
                        {
                            // Returning to none through the setter re-enables UI raycasts and
                            // shows the OS cursor.
                            State = DrawState.none;
                        }
                    }
                    // Cleared on every release, whether or not anything was dragged.
                    curVertexId = string.Empty;
                    showInfoObj = null;


                    // After a release away from the UI with an info view open, the view is closed
                    // if nothing is hit. It is also closed if the hit is on the DM layer and not
                    // under JZ's Floor.
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() || ViewHelper.View == null)
                    {
                        return;
                    }
                    if (UnityEngine.Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000, 1 << GlobalValue.layerToDM | 1 << GlobalValue.layerTo2D))
                    {
                        if (hit.collider.gameObject.layer != GlobalValue.layerTo2D && GlobalValue.JZ && hit.collider.transform.parent != GlobalValue.JZ.Find("Floor"))
                        {
                            ViewHelper.Close();
                        }
                    }
                    else
                    {
                        ViewHelper.Close();
                    }
                }
                else
                {
                    // Also runs with no button held. An object just created by GetPrefabHouse
                    // therefore follows the mouse before the confirming click.
                    DragFunc();
                }
            }
        }
    }

    void OnGUI()
    {
        if (!Cursor.visible)
        {
            Vector3 mousePoint = Input.mousePosition;
            // GUI rects are measured from the top and mouse positions from the bottom, so this
            // puts the texture's bottom-left corner on the mouse. For example, height 1080, mouse
            // y 100 and cursor height 32 give a rect y of 948, with the bottom edge at 980.
            GUI.DrawTexture(new Rect(mousePoint.x, Screen.height - mousePoint.y - cursorHeight, cursorWidth, cursorHeight), myCursor);
        }

        if (displayAlignX)
        {
            if (State == DrawState.drawline || State == DrawState.dragpoint || state == DrawState.drawrect || state == DrawState.dragStructuralPart)
            {
                // Draws a 1-pixel vertical guide at the screen x of the snapped plan x, at floor
                // height.
                GUI.DrawTexture(new Rect(m_Camera.WorldToScreenPoint(Helper.Vec2ToVec3(align, HousePlanHelper.FloorHeight)).x, 0, 1, Screen.height), alignX);
            }
        }
        if (displayAlignY)
        {
            if (State == DrawState.drawline || State == DrawState.dragpoint || state == DrawState.drawrect || state == DrawState.dragStructuralPart)
            {
                // Draws a 1-pixel horizontal guide, flipping the camera's bottom-up screen y into
                // GUI coordinates.
                GUI.DrawTexture(new Rect(0, Screen.height - 1 - m_Camera.WorldToScreenPoint(Helper.Vec2ToVec3(align, HousePlanHelper.FloorHeight)).y, Screen.width, 1), alignY);
            }
        }
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveListener<int, Vector3>(MyEventType.GetPrefabHouse, GetPrefabHouse);
        EventDispatcher.RemoveListener<bool>(MyEventType.Clear, GlobalValue.Clear);
        EventDispatcher.RemoveListener<bool>(MyEventType.Clear, ResetHelperLine);
        EventDispatcher.RemoveListener(MyEventType.SwitchUnit, SwitchUnit);
    }

    void DragFunc()
    {
        // A right click while dragging an object just created by GetPrefabHouse cancels the
        // placement. Doorways are deleted, structural parts are left as they are, and any other
        // object is deleted as a room.
        if (Input.GetMouseButtonDown(1) && showInfoObj && showInfoObj == go)
        {
            if (State == DrawState.dragwidget)
            {
                Doorway doorway = HousePlanHelper.Plan.Doorways.Find(r => r.Id == showInfoObj.name);
                Singleton<DoorwayManager>.Instance.DeleteDoorway(doorway);
            }
            else if (State != DrawState.dragStructuralPart)
            {
                Room room = HousePlanHelper.Plan.Rooms.Find(r => r.Id == showInfoObj.name);
                Singleton<RoomManager>.Instance.DeleteRoom(room);
            }

            Singleton<DataController>.Instance.MoveInfoClear();
            dragDraw = false;
            go = null;
            State = DrawState.none;
            return;
        }

        if (showInfoObj)
        {
            Vector2 pos2 = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
            Vector2 distance = pos2 - lastMousePos;
            if (State == DrawState.none)
            {
                // Vertex drags start after a squared movement of 0.002 * orthographicSize; the
                // other drag types need 0.01 * orthographicSize. At size 10 that is about 0.14
                // versus 0.32 plan units.
                if (distance.sqrMagnitude <= 0.002f * Camera.main.orthographicSize)
                {
                    return;
                }

                #region 判断拖动的类型
                //按点
                if (showInfoObj.transform.parent == Singleton<DataController>.Instance.VertexsParent)
                {
                    State = DrawState.dragpoint;
                    // Uses the hit stored by the press raycast in Update.
                    curVertexId = hit.collider.gameObject.name;

                    angleMove = Singleton<DataController>.Instance.CheckVertexOrAngleMove(curVertexId);
                    if (angleMove)  //点
                    {
                        VertexMoves = Singleton<DataController>.Instance.PrepareAngleMove();
                    }
                    else   //点+连接线
                    {
                        VertexMoves = Singleton<DataController>.Instance.PrepareVertexMoveSelf(curVertexId);
                    }
                    // When nothing can move, the state goes back to none and the next frame tests
                    // the drag type again.
                    if (VertexMoves.Count == 0)
                    {
                        State = DrawState.none;
                    }
                }

                // A vertex drag that has started but is still under this larger threshold returns
                // here. On the next frame State is already dragpoint, so it goes straight to
                // moving.
                if (distance.sqrMagnitude <= 0.01f * Camera.main.orthographicSize)
                {
                    return;
                }
                //按线
                if (showInfoObj.transform.parent == Singleton<DataController>.Instance.WallsParent)
                {
                    ViewHelper.Close();
                    ISelect select = Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name);
                    var wallController = select as WallController;
                    // Dragging a wall that belongs to a room selects that room; a free-standing
                    // wall is selected itself.
                    var room = HousePlanHelper.Plan.Rooms.Find(r => r.Walls.Contains(wallController.Model));
                    if (room != null)
                    {
                        var roomController = Singleton<DataController>.Instance.GetSelect(room.Id, Singleton<DataController>.Instance.RoomsParent.name);
                        roomController.Select();
                    }
                    else
                    {
                        if (wallController != null && !GlobalValue.copySetting)
                        {
                            wallController.ShowAB();
                        }
                        select.Select();
                    }
                    State = DrawState.dragline;
                    VertexMoves = Singleton<DataController>.Instance.PrepareEdgeMove(showInfoObj);
                }
                //按面
                else if (showInfoObj.transform.parent == Singleton<DataController>.Instance.RoomsParent)
                {
                    ViewHelper.Close();
                    Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name).Select();
                    State = DrawState.dragRect;
                    // A room drag moves the room's vertices, and the structural parts tied to the
                    // room are prepared to move with it.
                    VertexMoves = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][showInfoObj.name].ParpaerMove();
                    Singleton<StructuralPartManager>.Instance.RoomMoveParpaer(showInfoObj.name);
                }
                //按门窗
                else if (showInfoObj.transform.parent == Singleton<DataController>.Instance.DoorwayParent)
                {
                    ViewHelper.Close();
                    Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name).Select();
                    State = DrawState.dragwidget;
                    Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][showInfoObj.name].ParpaerMove();
                }
                //按构件
                else if (showInfoObj.transform.parent == Singleton<DataController>.Instance.StructuralPartParent)
                {
                    Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name).Select();
                    State = DrawState.dragStructuralPart;
                }
                #endregion
            }

            if (State == DrawState.dragpoint)//拖动点
            {
                if (showInfoObj)
                {
                    // Snaps the dragged vertex to the x or z of other plan vertices, then
                    // overrides the mouse position on each snapped axis.
                    DragPointAlignCheck(m_Camera.ScreenToWorldPoint(Input.mousePosition), curVertexId);
                    if (displayAlignX)
                        pos2.x = align.x;
                    if (displayAlignY)
                        pos2.y = align.y;
                    if (curVertexId == string.Empty)
                        return;
                    // With copySetting on, the vertex keeps its stored y and only moves along x.
                    if (GlobalValue.copySetting)
                        pos2 = new Vector2(pos2.x, HousePlanHelper.Plan.GetVertexData(curVertexId).y);
                    draging = true;
                    if (angleMove)
                        Singleton<DataController>.Instance.AngleMove(pos2);   //包含角度的对象,只能进行角度旋转
                    else
                        Singleton<DataController>.Instance.VertexMove(curVertexId, pos2);
                    // Doorways are repositioned after every vertex move so they stay on the
                    // changed walls.
                    Singleton<DataController>.Instance.EdgeMoveChangeDoorway();
                }
            }
            else if (State == DrawState.dragline)//拖动线
            {
                if (showInfoObj)
                {
                    draging = true;
                    // distance is measured from the press point, not from the previous frame, so
                    // EdgeMove and HouseMove receive the total displacement.
                    Singleton<DataController>.Instance.EdgeMove(distance);
                }
            }
            else if (State == DrawState.dragRect)//拖动面
            {
                if (showInfoObj)
                {
                    draging = true;
                    Singleton<DataController>.Instance.HouseMove(distance);
                }
            }
            else if (State == DrawState.dragwidget)//拖动门窗
            {
                if (showInfoObj)
                {
                    draging = true;
                    Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][showInfoObj.name].UpdatePosition();
                }
            }
            else if (State == DrawState.dragStructuralPart)//拖动构件
            {
                if (showInfoObj)
                {
                    draging = true;
                    // The part snaps to the x and z of the other structural parts before its
                    // position is updated.
                    Vector3 pos3 = DragStructuralCheck(m_Camera.ScreenToWorldPoint(Input.mousePosition), showInfoObj.name);
                    Singleton<StructuralPartManager>.Instance.parts[HousePlanHelper.PlanInfo.Id][showInfoObj.name].UpdatePosition(pos3);
                }
            }
        }
    }
    #endregion

    #region DrawLine
    void DrawLine()
    {
        // A right click released within 5 pixels of its press ends the polyline: walls are
        // generated, drawing stops, and the label colour and unit child are reset.
        if (Input.GetMouseButtonUp(1) && Vector3.Distance(rightKeyPos, Input.mousePosition) < 5)
        {
            Singleton<DataGenerator>.Instance.Generate();
            DrawDone();

            chicun.gameObject.GetComponent<TextMesh>().color = GlobalValue.chicunColor;
            chicun.gameObject.transform.GetChild(3).transform.gameObject.SetActive(false);
            return;
        }
        else if (Input.GetMouseButtonDown(1))
        {
            rightKeyPos = Input.mousePosition;
        }

        DrawAlignCheck(m_Camera.ScreenToWorldPoint(Input.mousePosition));
        if (Input.GetMouseButtonDown(0))
        {
            // Minimum click spacing is max(0.05 * orthographicSize, 0.3). For example, size 4
            // gives 0.3 and size 10 gives 0.5.
            float boxcolliderSafeDis = 0.5f * Camera.main.orthographicSize * 0.1f > boxcolliderSafeDistance ? 0.5f * Camera.main.orthographicSize * 0.1f : boxcolliderSafeDistance;
            float dis = Vector3.Distance(m_Camera.ScreenToWorldPoint(lastMousePos), m_Camera.ScreenToWorldPoint(Input.mousePosition));
            if (dis < boxcolliderSafeDis)
            {
                return;
            }
            // With a segment in progress, clicking on an existing or newly drawn vertex more than
            // 0.5 away closes the polyline there instead of adding a segment.
            if (Physics.Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out hit, 20, 1 << GlobalValue.layerTo2D))
            {
                if (endPos != GlobalValue.initVec2)
                {
                    if (hit.collider.gameObject.transform.parent == Singleton<DataController>.Instance.VertexsParent || hit.collider.gameObject.transform.parent == drawVertexParent)
                    {
                        if (dis > 0.5)
                        {
                            OneDrawDone();
                            return;
                        }
                    }
                }
            }
            // The clicked end is snapped by DataGenerator before PCNewLine commits the segment and
            // starts the next one from it.
            Singleton<DataGenerator>.Instance.ClickPosCheck(ref endPos);
            PCNewLine();
            lastMousePos = Input.mousePosition;
            inputString = string.Empty;
        }

        // While a helper line exists, the unit label is shown and the free end follows the mouse
        // or the typed length.
        if (line)
        {
            chicun.gameObject.transform.GetChild(3).transform.gameObject.SetActive(true);
            chicun.gameObject.transform.GetChild(3).GetComponentInChildren<TextMesh>().text = ConfigHelper.Unit.Unit;
            UpdateLinePos();
        }

        // The release path makes press-drag-release draw a segment. A plain click returns here,
        // because the release point lies within the spacing of the press stored in lastMousePos.
        if (Input.GetMouseButtonUp(0))
        {
            float boxcolliderSafeDis = 0.5f * Camera.main.orthographicSize * 0.1f > boxcolliderSafeDistance ? 0.5f * Camera.main.orthographicSize * 0.1f : boxcolliderSafeDistance;
            float dis = Vector3.Distance(m_Camera.ScreenToWorldPoint(lastMousePos), m_Camera.ScreenToWorldPoint(Input.mousePosition));
            if (dis < boxcolliderSafeDis)
            {
                return;
            }

            if (Physics.Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out hit, 20, 1 << GlobalValue.layerTo2D))
            {
                if (endPos != GlobalValue.initVec2)
                {
                    if (hit.collider.gameObject.transform.parent == Singleton<DataController>.Instance.VertexsParent || hit.collider.gameObject.transform.parent == drawVertexParent)
                    {
                        OneDrawDone();
                        return;
                    }
                }
            }
            Singleton<DataGenerator>.Instance.ClickPosCheck(ref endPos);
            iOSNewLine();
            inputString = string.Empty;
        }
    }

    void OneDrawDone()
    {
        // The closing wall ends at the hit vertex's position, not at the mouse, so the polyline
        // joins exactly.
        Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(startPos, Helper.Vec3ToVec2(hit.transform.position)));
        Singleton<DataGenerator>.Instance.Generate();
        ResetHelperLine(true);
    }

    void PCNewLine()
    {
        // AddWall returns the points the new wall produced, and each gets a point tip so later
        // clicks can hit it.
        if (endPos != GlobalValue.initVec2)
        {
            List<Vector2> l = Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(startPos, endPos));
            foreach (var i in l)
            {
                CreatePointTip(i);
            }
            // Makes the committed helper line fully opaque. Its material is a per-line copy, so
            // the shared material is unchanged.
            line.material.SetColor("_Color", new Color(line.material.color.r, line.material.color.g, line.material.color.b, 1));
        }

        if (endPos != GlobalValue.initVec2)
        {
            startPos = endPos;
        }
        else
        {
            // On the first click there is no segment yet, so the start comes from the aligned and
            // snapped mouse position.
            AlignPoint(out startPos, Input.mousePosition);
            Singleton<DataGenerator>.Instance.ClickPosCheck(ref startPos);
        }
        // The start joins AllVertexList once, so later alignment checks can snap to it.
        if (!Singleton<DataGenerator>.Instance.AllVertexList.Contains(startPos))
        {
            Singleton<DataGenerator>.Instance.AllVertexList.Add(startPos);
        }
        CreatePointTip(startPos);
        CreateHelperLine();
    }
    void iOSNewLine()
    {
        // Unlike PCNewLine, this only continues an existing polyline; a release never places the
        // first point.
        if (endPos != GlobalValue.initVec2)
        {
            List<Vector2> l = Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(startPos, endPos));
            foreach (var i in l)
            {
                CreatePointTip(i);
            }
            line.material.SetColor("_Color", new Color(line.material.color.r, line.material.color.g, line.material.color.b, 1));
            startPos = endPos;
            if (!Singleton<DataGenerator>.Instance.AllVertexList.Contains(startPos))
            {
                Singleton<DataGenerator>.Instance.AllVertexList.Add(startPos);
            }
            CreatePointTip(startPos);
            CreateHelperLine();
        }
    }
    void CreatePointTip(Vector2 position)
    {
        // The quad is rotated 90 degrees about x to lie flat. Its name is the position's text, and
        // it sits on the 2D layer so DrawLine's raycasts can hit it.
        currentPoint = Instantiate(pointPrefab, Helper.Vec2ToVec3(position, GlobalValue.pointYValue), Quaternion.Euler(new Vector3(90, 0, 0)));
        currentPoint.layer = GlobalValue.layerTo2D;
        currentPoint.transform.parent = drawVertexParent;
        currentPoint.name = position.ToString();
        BoxCollider b = currentPoint.GetComponent<BoxCollider>();
        // The collider is enlarged to 3 by 3 in local x and y, making the tip easier to click.
        b.size = new Vector3(3, 3, b.size.z);
    }

    void CreateHelperLine()
    {
        GameObject l = new GameObject("L");
        l.transform.parent = drawLineParent;//放在新的地方
        l.layer = GlobalValue.layerTo2D;
        line = l.AddComponent<LineRenderer>();
        line.positionCount = 2;
        line.startWidth = 0.1f;
        line.endWidth = 0.1f;
        // A per-line copy of the material lets PCNewLine change one line's alpha without touching
        // helplineMat.
        line.material = new Material(helplineMat);

        // Both ends start at startPos, giving zero length until UpdateLinePos moves the second
        // end.
        line.SetPosition(0, Helper.Vec2ToVec3(startPos, HousePlanHelper.FloorHeight));
        line.SetPosition(1, Helper.Vec2ToVec3(startPos, HousePlanHelper.FloorHeight));
    }

    void UpdateLinePos()
    {
        cursorTime += Time.deltaTime * 1.5f;
        foreach (char c in Input.inputString)
        {
            // Backspace removes the last typed character.
            if (c == "\b"[0])
            {
                if (inputString.Length != 0)
                {
                    inputString = inputString.Substring(0, inputString.Length - 1);
                }
            }
            else if (c == "\n"[0] || c == "\r"[0])
            {
                if (inputString.Length == 0)
                {
                    return;
                }
                // A length is only applied when the segment has a direction. The typed value is
                // divided by the unit factor, so with a Factor of 1000, "3000" becomes 3 plan
                // units.
                if (startPos != endPos)
                {
                    float lengths = float.Parse(inputString) / ConfigHelper.Unit.Factor;
                    // Lengths above 25 plan units are rejected and the typed text is cleared.
                    if (lengths > 25)
                    {
                        inputString = string.Empty;
                        HTTPEvents.ErrorHandle(-1, InfoStr.Out_Of_Range);
                        return;
                    }
                    // Keeps the current direction from startPos and sets the end at the typed
                    // length, then commits it like a click.
                    endPos = MyMathf.SetLength(lengths, startPos, endPos);
                    Singleton<DataGenerator>.Instance.ClickPosCheck(ref endPos);
                    line.SetPosition(1, Helper.Vec2ToVec3(endPos, HousePlanHelper.FloorHeight));
                    PCNewLine();
                }
                // Stored as a screen point, matching DrawLine's use of lastMousePos as pixels for
                // the next click spacing check.
                lastMousePos = m_Camera.WorldToScreenPoint(new Vector3(endPos.x, 10, endPos.y));
                inputString = string.Empty;
            }
            else
            {
                // Input stops at 5 characters. A decimal point is accepted once and not as the
                // first character; any other non-digit is dropped.
                if (inputString.Length >= 5)
                {
                    continue;
                }
                if (c == '.' && !inputString.Contains(c.ToString()) && inputString.Length > 0)
                {
                    inputString += c;
                }
                else
                {
                    int buf;
                    if (int.TryParse(c.ToString(), out buf))
                    {
                        inputString += c;
                    }
                }
            }
        }
        if (inputString.Length > 0)
        {
            chicun.gameObject.GetComponent<TextMesh>().color = GlobalValue.chicunColor;
            // The caret shows while cursorTime is above 1 and the timer wraps after 2. At 1.5 per
            // second that is a blink of about 1.33 seconds.
            if (cursorTime - 1f > 0)
            {
                if (inputString.Length < 5)
                {
                    chicun.gameObject.GetComponent<TextMesh>().text = inputString + "|";
                }
                if (cursorTime > 2)
                {
                    cursorTime = 0;
                }
            }
            else
            {
                chicun.gameObject.GetComponent<TextMesh>().text = inputString;
            }
        }
        else
        {
            Vector3 pos = m_Camera.ScreenToWorldPoint(Input.mousePosition);
            // Near the start point (within 0.05 * orthographicSize) the end is left where it was,
            // so the label never shows a near-zero segment.
            if (Vector2.Distance(new Vector2(pos.x, pos.z), startPos) < 0.5f * Camera.main.orthographicSize * 0.1f)
            {
                return;
            }
            if (isCrossDraw)
            {
                AlignCrossPoint(out endPos, Input.mousePosition, startPos);
            }
            else
            {
                AlignPoint(out endPos, Input.mousePosition);
            }

            line.SetPosition(1, Helper.Vec2ToVec3(endPos, HousePlanHelper.FloorHeight));
            // The label shows the segment length, its midpoint and its angle from the x axis.
            chicun.UpdateInfo(Vector2.Distance(startPos, endPos), new Vector2((startPos.x + endPos.x) * 0.5f, (startPos.y + endPos.y) * 0.5f), MyMathf.GetDegree(startPos, endPos, Vector2.right), ChiCunController.ChiCunType.Mid);
        }
    }
    #endregion

    #region DrawRect

    void DrawRectUpdate()
    {
        // A right click released within 5 pixels ends rectangle mode and drops any half-placed
        // rectangle.
        if (Input.GetMouseButtonUp(1) && Vector3.Distance(rightKeyPos, Input.mousePosition) < 5)
        {
            DrawDone();
            newLine = false;
            return;
        }
        else if (Input.GetMouseButtonDown(1))
        {
            rightKeyPos = Input.mousePosition;
        }

        DrawAlignCheck(m_Camera.ScreenToWorldPoint(Input.mousePosition));
        if (Input.GetMouseButtonDown(0))
        {
            if (newLine)
            {
                Vector2 end = Vector2.zero;
                AlignPoint(out end, Input.mousePosition);
                // Second-corner clicks closer than 0.1 * orthographicSize to the first are
                // ignored. For example, size 10 needs at least 1 plan unit.
                if (Vector2.Distance(lastMousePos, end) < 0.5f * Camera.main.orthographicSize * 0.2f)
                {
                    return;
                }
                Singleton<DataGenerator>.Instance.ClickPosCheck(ref end);
                DrawRectEnd();
                lastMousePos = GlobalValue.initVec2;
            }
            else
            {
                // The first corner is stored in lastMousePos, in plan coordinates.
                AlignPoint(out lastMousePos, Input.mousePosition);
                Singleton<DataGenerator>.Instance.ClickPosCheck(ref lastMousePos);
            }
            // Each accepted click toggles between placing the first corner and the second.
            newLine = !newLine;
        }
        else
        {
            if (lastMousePos != GlobalValue.initVec2)
            {
                if (lastMousePos == GlobalValue.initVec2)
                {
                    AlignPoint(out lastMousePos, Input.mousePosition);
                    Singleton<DataGenerator>.Instance.ClickPosCheck(ref lastMousePos);
                    return;
                }

                Vector2 end = Vector2.zero;
                AlignPoint(out end, Input.mousePosition);
                Singleton<DataGenerator>.Instance.ClickPosCheck(ref end);

                if (Vector2.Distance(lastMousePos, end) < 0.5f * Camera.main.orthographicSize * 0.2f)
                {
                    return;
                }
                // While the first corner is set, the preview follows the snapped mouse position.
                DrawRecting(lastMousePos, end);
            }
            // A release far enough from the first corner completes the rectangle, so
            // press-drag-release works as well as click-click.
            if (Input.GetMouseButtonUp(0) && newLine)
            {
                Vector2 end = Vector2.zero;
                AlignPoint(out end, Input.mousePosition);
                Singleton<DataGenerator>.Instance.ClickPosCheck(ref end);

                if (Vector2.Distance(lastMousePos, end) < 0.5f * Camera.main.orthographicSize * 0.2f)
                {
                    return;
                }
                DrawRectEnd();
                newLine = false;
            }
        }
    }

    void DrawRectEnd()
    {
        // The preview edges collapse to the origin before the rectangle is checked.
        for (int i = 0; i < rectVert.Length; i++)
        {
            rectline[i].SetPosition(0, Vector3.zero);
            rectline[i].SetPosition(1, Vector3.zero);
        }
        // Rectangles with a diagonal under 1 or a vertical side (corner 1 to corner 2) under 0.5
        // are dropped, and their labels are cleared.
        if (Vector2.Distance(rectVert[2], rectVert[0]) < 1 || Vector2.Distance(rectVert[1], rectVert[2]) < 0.5f)
        {
            for (int i = 0; i < rectchicun.Length; i++)
            {
                rectchicun[i].UpdateInfo(0, GlobalValue.initVec2, 0, ChiCunController.ChiCunType.Mid);
            }
            return;
        }

        for (int i = 0; i < rectVert.Length; i++)
        {
            Singleton<DataGenerator>.Instance.AllVertexList.Add(rectVert[i]);
        }

        // Walls are added around the corners in reverse order, 3 to 2 to 1 to 0 to 3, before
        // Generate builds them.
        Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[3], rectVert[2]));
        Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[2], rectVert[1]));
        Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[1], rectVert[0]));
        Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[0], rectVert[3]));
        Singleton<DataGenerator>.Instance.Generate();
        ResetHelperLine(true);
    }
    #endregion

    #region DrawInfo
    public void GetPrefabHouse(int id, Vector3 mousePosition)
    {
        // Placing an item is refused while drawing, dragging or holding a picked object.
        if (state != DrawState.none || showInfoObj != null)
        {
            HTTPEvents.InfoTipsHandle(InfoStr.Drawing_Forbid_Operation);
            return;
        }
        Vector3 point = m_Camera.ScreenToWorldPoint(mousePosition);
        Vector2 mousePos = new Vector2(point.x, point.z);
        string guid = GUIDUtility.GUID;
        lastMousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
        // Ids from 101 to 199 create a room from that id. 201 and 202 create a doorway, and ids
        // above 300 create structural parts. Doorways and parts need at least one wall.
        if (id >= 101 && id < 200)
        {
            // Marks the room as newly placed, so an ineffective release in Update deletes it.
            dragDraw = true;
            Singleton<RoomManager>.Instance.CreateRoom(guid, mousePos, id);
            go = Singleton<DataController>.Instance.RoomsParent.Find(guid).gameObject;
        }
        else if (id == 201)
        {
            if (HousePlanHelper.Plan.Walls.Count == 0)
            {
                HTTPEvents.InfoTipsHandle(InfoStr.NoWall_To_Put_Doorway);
                return;
            }
            Singleton<DoorwayManager>.Instance.CreateDoorway(guid, DoorwayType.单开门, mousePos);
            go = Singleton<DataController>.Instance.DoorwayParent.Find(guid).gameObject;
        }
        else if (id == 202)
        {
            if (HousePlanHelper.Plan.Walls.Count == 0)
            {
                HTTPEvents.InfoTipsHandle(InfoStr.NoWall_To_Put_Doorway);
                return;
            }
            Singleton<DoorwayManager>.Instance.CreateDoorway(guid, DoorwayType.普通窗, mousePos);
            go = Singleton<DataController>.Instance.DoorwayParent.Find(guid).gameObject;
        }
        else if (id > 300)
        {
            if (HousePlanHelper.Plan.Walls.Count == 0)
            {
                HTTPEvents.InfoTipsHandle(InfoStr.NoWall_To_Put_Doorway);
                return;
            }
            if (id == 302)
            {
                Singleton<StructuralPartManager>.Instance.CreateFlueOrColumn(guid, mousePos, StructuralPartType.烟道);
            }
            else if (id == 303)
            {
                Singleton<StructuralPartManager>.Instance.CreateFlueOrColumn(guid, mousePos, StructuralPartType.柱子);
            }
            else if (id == 304)
            {
                Singleton<StructuralPartManager>.Instance.CreateBeam(guid, mousePos);
            }
            go = Singleton<DataController>.Instance.StructuralPartParent.Find(guid).gameObject;
        }
        showInfoObj = go;
        // Offsetting the reference point by (1, 1) makes the squared distance at least about 2 on
        // the next DragFunc call. That clears the drag thresholds at once and sets the matching
        // drag state.
        lastMousePos = new Vector2(1, 1) + Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
    }
    #endregion

    private void DrawRecting(Vector2 pos1, Vector2 pos2)
    {
        // Builds the four corners from two opposite points. For example, pos1 (0, 0) and pos2 (4,
        // 3) give (0, 0), (4, 0), (4, 3) and (0, 3).
        Vector2 pos4 = new Vector2(pos2.x, pos1.y);
        Vector2 pos3 = new Vector2(pos1.x, pos2.y);
        rectVert[0] = pos1;
        rectVert[1] = pos4;
        rectVert[2] = pos2;
        rectVert[3] = pos3;
        for (int i = 0; i < rectVert.Length; i++)
        {
            Vector2 p1 = rectVert[i];
            Vector2 p2 = rectVert[(i + 1) % rectVert.Length];
            rectline[i].SetPosition(0, Helper.Vec2ToVec3(p1, HousePlanHelper.FloorHeight));
            rectline[i].SetPosition(1, Helper.Vec2ToVec3(p2, HousePlanHelper.FloorHeight));
            // Each label gets its edge's length, midpoint and angle from the x axis.
            rectchicun[i].UpdateInfo(Vector2.Distance(p1, p2), new Vector2((p1.x + p2.x) * 0.5f, (p1.y + p2.y) * 0.5f), MyMathf.GetDegree(p1, p2, Vector2.right), ChiCunController.ChiCunType.Mid);
        }
    }

    public void DrawDone()
    {
        // Ends the current drawing, asks the draw view to reset its tool buttons, and hides the
        // alignment guides.
        ResetHelperLine(true);
        (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).ResetDrawState();
        State = DrawState.none;
        displayAlignX = displayAlignY = false;
    }

    public void Close()
    {
        // When leaving line drawing, the segments drawn so far are turned into walls before the
        // helpers are removed.
        if (state == DrawState.drawline)
        {
            Singleton<DataGenerator>.Instance.Generate();
            chicun.gameObject.GetComponent<TextMesh>().color = GlobalValue.chicunColor;
            chicun.gameObject.transform.GetChild(3).transform.gameObject.SetActive(false);
        }
        DrawDone();
        newLine = false;
    }

    public void ResetHelperLine(bool clearAll)
    {
        // Rectangle labels and edges are collapsed to their unset values.
        for (int i = 0; i < rectchicun.Length; i++)
        {
            rectchicun[i].UpdateInfo(0, GlobalValue.initVec2, 0, ChiCunController.ChiCunType.Mid);
        }
        for (int i = 0; i < rectVert.Length; i++)
        {
            rectline[i].SetPosition(0, Vector3.zero);
            rectline[i].SetPosition(1, Vector3.zero);
        }
        Singleton<DataGenerator>.Instance.UpdateAllVertexList();
        {
            // Destroy only takes effect at the end of the frame, so removing children while
            // looping over them does not upset the loop.
            foreach (Transform t in drawLineParent)
            {
                Destroy(t.gameObject);
            }
            foreach (Transform t in drawVertexParent)
            {
                Destroy(t.gameObject);
            }
        }

        // All positions go back to the unset marker, so the next click starts a new polyline or
        // rectangle.
        lastMousePos = startPos = endPos = GlobalValue.initVec2;
    }

    private void DrawAlignCheck(Vector3 point)
    {
        // With copySetting on, alignment is skipped and the previous flags are left as they were.
        if (GlobalValue.copySetting)
        {
            return;
        }

        Vector2 vertexPos;
        // For each axis, the first vertex within 0.05 * orthographicSize sets the snap (0.5 units
        // at size 10). The flag is cleared when none match; an empty list leaves it unchanged.
        for (int i = 0; i < Singleton<DataGenerator>.Instance.AllVertexList.Count; i++)
        {
            vertexPos = Singleton<DataGenerator>.Instance.AllVertexList[i];
            if (Mathf.Abs(point.x - vertexPos.x) < 0.5f * Camera.main.orthographicSize * 0.1f)
            {
                displayAlignX = true;
                align.x = vertexPos.x;
                break;
            }
            else
            {
                displayAlignX = false;
            }
        }

        for (int i = 0; i < Singleton<DataGenerator>.Instance.AllVertexList.Count; i++)
        {
            vertexPos = Singleton<DataGenerator>.Instance.AllVertexList[i];
            // The plan Vector2's y is compared with world z, because the plan lies in the x-z
            // plane.
            if (Mathf.Abs(point.z - vertexPos.y) < 0.5f * Camera.main.orthographicSize * 0.1f)
            {
                displayAlignY = true;
                align.y = vertexPos.y;
                break;
            }
            else
            {
                displayAlignY = false;
            }
        }
    }

    /// <summary>
    /// 鼠标位置转为平面坐标，并吸附到DrawAlignCheck找到的对齐线
    /// </summary>
    private void AlignPoint(out Vector2 point, Vector3 mousePosition)
    {
        point = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(mousePosition));
        if (displayAlignX)
            point.x = align.x;
        if (displayAlignY)
            point.y = align.y;
    }

    /// <summary>
    /// 十字线：终点只沿起点的水平或竖直方向，取鼠标偏离较大的方向
    /// </summary>
    private void AlignCrossPoint(out Vector2 point, Vector3 mousePosition, Vector2 start)
    {
        AlignPoint(out point, mousePosition);
        // For example, start (0, 0) and a mouse at (3, 1) give (3, 0).
        if (Mathf.Abs(point.x - start.x) > Mathf.Abs(point.y - start.y))
            point.y = start.y;
        else
            point.x = start.x;
    }

    private void DragPointAlignCheck(Vector3 point, string vertexid)
    {
        if (GlobalValue.copySetting)
        {
            return;
        }

        // Snapping for a dragged vertex skips the vertex itself. When angleMove is set, it also
        // skips every vertex of the first room containing it, since those move together.
        List<string> ignoreList = new List<string>();
        //如果是移动斗拱，就把该房间内的点都排除掉
        if (angleMove)
        {
            for (int i = 0, j = HousePlanHelper.Plan.Rooms.Count; i < j; i++)
            {
                if (HousePlanHelper.Plan.Rooms[i].VertexIds.Contains(vertexid))
                {
                    ignoreList = HousePlanHelper.Plan.Rooms[i].VertexIds;
                    break;
                }
            }
        }

        Vertex vertex;
        // Checks the plan's stored vertices rather than AllVertexList, so snapping follows the
        // current model during a drag.
        for (int i = 0; i < HousePlanHelper.Plan.Vertexs.Count; i++)
        {
            vertex = HousePlanHelper.Plan.Vertexs[i];
            if (ignoreList.Contains(vertex.Id) || vertex.Id == vertexid)
            {
                continue;
            }
            if (Mathf.Abs(point.x - vertex.Data.X) < 0.5f * Camera.main.orthographicSize * 0.1f)
            {
                displayAlignX = true;
                align.x = vertex.Data.X;
                break;
            }
            else
            {
                displayAlignX = false;
            }
        }

        for (int i = 0; i < HousePlanHelper.Plan.Vertexs.Count; i++)
        {
            vertex = HousePlanHelper.Plan.Vertexs[i];
            if (ignoreList.Contains(vertex.Id) || vertex.Id == vertexid)
            {
                continue;
            }
            if (Mathf.Abs(point.z - vertex.Data.Y) < 0.5f * Camera.main.orthographicSize * 0.1f)
            {
                displayAlignY = true;
                align.y = vertex.Data.Y;
                break;
            }
            else
            {
                displayAlignY = false;
            }
        }
    }

    private Vector3 DragStructuralCheck(Vector3 pos, string structuralId)
    {
        float structuralPos;
        // Snaps a dragged structural part to the x and z of the other parts, within 0.05 *
        // orthographicSize, and returns the adjusted position.
        for (int i = 0; i < HousePlanHelper.Plan.StructuralParts.Count; i++)
        {
            if (HousePlanHelper.Plan.StructuralParts[i].Id == structuralId)
            {
                continue;
            }
            structuralPos = HousePlanHelper.Plan.StructuralParts[i].Position.X;
            if (Mathf.Abs(pos.x - structuralPos) < 0.5f * Camera.main.orthographicSize * 0.1f)
            {
                displayAlignX = true;
                align.x = structuralPos;
                break;
            }
            else
            {
                displayAlignX = false;
            }
        }
        for (int i = 0; i < HousePlanHelper.Plan.StructuralParts.Count; i++)
        {
            if (HousePlanHelper.Plan.StructuralParts[i].Id == structuralId)
            {
                continue;
            }
            structuralPos = HousePlanHelper.Plan.StructuralParts[i].Position.Z;
            if (Mathf.Abs(pos.z - structuralPos) < 0.5f * Camera.main.orthographicSize * 0.1f)
            {
                displayAlignY = true;
                align.y = structuralPos;
                break;
            }
            else
            {
                displayAlignY = false;
            }
        }
        if (displayAlignX)
        {
            pos.x = align.x;
        }
        if (displayAlignY)
        {
            pos.z = align.y;
        }

        return pos;
    }

    private void SwitchUnit()
    {
        // On a unit switch, ShowChicun is set to true again for each selected wall of the current
        // plan.
        foreach (var wall in Singleton<WallManager>.Instance.walls[HousePlanHelper.Plan.Id].Values)
        {
            if (wall.selected)
                wall.ShowChicun = true;
        }
    }

}
