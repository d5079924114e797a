/*
 * Per-object behaviours that move, rotate, scale, highlight or confine a GameObject, each wrapping
 * one Transform. Callers pass values through the ChangeObjParam overloads, which mostly store a
 * target and clear a forbit flag, then call ExecuteBehavious to apply them. Rotation and scale act
 * once per parameter change because ExecuteBehavious sets forbit back to true. The translate
 * behaviour turns the mouse position into a stored curpos and writes it to the transform through
 * the BB delegate. The keep-inside and keep-out behaviours clamp positions against an outline from
 * EncircleFrame or against colliders found by overlap tests and ray casts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WELDAREX.Extand;
using DG.Tweening;

namespace WELDAREX.Extand
{
    /// <summary>
    /// Base for the behaviours. BB holds the body a subclass runs. The default ChangeObjParam
    /// overloads and PhyExecuteBehavious do nothing, so a subclass reacts only to what it
    /// overrides.
    /// </summary>
    public abstract class GameobjectBehavious : IBehavious
    {
        public GameObject Obj { get; set; }
        public delegate void BehaviousBody();
        public BehaviousBody BB;
        /// <summary>
        /// Set only by GameobjectRotateBehavious while its rotation animation runs.
        /// </summary>
        public bool doing = false;
        public virtual void PhyExecuteBehavious()
        {

        }
        public virtual void ChangeObjParam<T>(T t)
        {
        }
        public virtual void ChangeObjParam<U, V>(U u, V v)
        {
        }
        public abstract void ExecuteBehavious();
    }
    /// <summary>
    /// Splits dragging into two steps: ChangeObjParam works out a target in curpos from the mouse,
    /// and ExecuteBehavious runs BB (Translate3), which copies curpos to the transform.
    /// </summary>
    class GameobjectTransBehavious : GameobjectBehavious
    {
        public Vector3 curpos;
        /// <summary>
        /// When true, the next Translate2 or Translate4 call only records the drag start and then
        /// clears the flag.
        /// </summary>
        public bool isnew = false;
        public bool iscollided = false;
        Transform transform;
        float pspeed;
        string transtype=string.Empty;
        InputBehavice inputdrag;
        Vector3 world;

        Vector3 targetposition;
        Vector3 mouseposition;
        /// <summary>
        /// Offset from the cursor's world point to the object at drag start. It is added back so
        /// the object does not jump onto the cursor, and it is zeroed on mouse release.
        /// </summary>
        Vector3 temv;    
        DrawBoundBox db;
        Vector3 mousestartpos;
        public GameobjectTransBehavious(Transform _trans)
        {
            transform = _trans;
            BB = Translate3;
            Init();
        }
        void Init()
        {
            curpos = transform.position;
            pspeed = 0.35f;
            inputdrag = new InputDragBehavice();
        }
        public override void ExecuteBehavious()
        {
            // BB runs when the pointer is off the UI, during undo or redo (undoredo non-zero) or
            // when no InputManager exists. With an InputManager, the pointer over UI and no undo
            // or redo, the object is not moved.
            if (InputManager.Instance && InputManager.Instance.IsOverUI() == false)
            {
                BB();
            }
            else if (CommandManager.undoredo != 0 || (InputManager.Instance == null))
            {
                BB();
            }
            if (Input.GetMouseButtonUp(0))
            {
                temv = Vector3.zero;
            }
        }

        /// <summary>
        /// Same gate as ExecuteBehavious without the undo/redo case.
        /// </summary>
        public override void PhyExecuteBehavious()
        {
            if (InputManager.Instance && InputManager.Instance.IsOverUI() == false)
            {
                BB();
            }
            else if (InputManager.Instance == null)
            {
                BB();
            }
        }
        /// <summary>
        /// Strings are commands. "scheme2" places the object by ray cast. Any other string must
        /// contain '_': the part before it goes to transtype and the part after it is the axis for
        /// Translate4. Any other T must be a bool, which becomes isnew.
        /// </summary>
        public override void ChangeObjParam<T>(T t)
        {
            if (t.GetType() == typeof(string))
            {
                string str = t as string;
                if (str == "scheme2")
                {
                    Translate5();
                    return;
                }
                else
                {
                    transtype = str.Split('_')[0];
                    str = str.Split('_')[1];
                    Translate4(str);
                    return;
                }
            }
            isnew = (bool)(object)t;
            // A VR position is used once: the flag is cleared so the next call goes back to mouse
            // dragging.
            if (GameobjectManager.IsVR)
            {
                curpos = GameobjectManager.Vrpos;
                GameobjectManager.IsVR = false;
            }
            else
            {
                Translate2();
            }
        }
        /// <summary>
        /// Only "unredo" with a Vector3 is handled; it sets curpos directly so the next
        /// ExecuteBehavious restores that position.
        /// </summary>
        public override void ChangeObjParam<U, V>(U u, V v)
        {
            if (u.GetType() == typeof(string))
            {
                string str = u as string;
                if (str == "unredo")
                {
                    curpos = (Vector3)(object)v;
                    return;
                }
            }
        }

        public void TransGameobject()
        {
            // While InputPag reports a move on button 0, horizontal mouse motion drives x and
            // vertical mouse motion drives z.
            if (InputPag.Instance.InputMove(0))
            {
                TransGameobject(InputPag.Instance.InputGetAxis("Mouse X"), 0, InputPag.Instance.InputGetAxis("Mouse Y"));
            }
        }
        void TransGameobject(float x1, float y1, float z1)
        {
            // Wall decor moves in its own local axes at half of pspeed with x negated; other items
            // move relative to the first child of the main camera's parent.
            if (transform.GetComponent<FurnitureItem>().decitem.itemtype == ItemType.im_walldecor)
            {
                float speed = 0.5f * pspeed;
                transform.Translate(-x1 * speed, y1 * speed, z1 * speed);
            }
            else
            {
                transform.Translate(x1 * pspeed, y1 * pspeed, z1 * pspeed, Camera.main.transform.parent.GetChild(0));
            }
        }
        void TransGameobject(Vector3 translate)
        {
            transform.Translate(translate * pspeed, Space.World);
        }
        void CaculateBound()
        {

        }
        /// <summary>
        /// Unlike Translate2, this writes the position directly while dragging instead of going
        /// through curpos.
        /// </summary>
        void Translate()
        {

            if (Input.GetMouseButtonDown(0))
            {
                MousePosInit();
                world = Vector3.zero;
            }
            if (Input.GetMouseButton(0))
            {
                if (GameobjectManager.Ispicking)
                {
                    GameobjectManager.Ispicking = false;
                    MousePosInit();
                    return;
                }
                // A 2-pixel dead zone around the press point keeps a plain click from moving the
                // object.
                if (Vector3.Distance(mousestartpos, Input.mousePosition) <= 2)
                {
                    return;
                }
                // Using the object's screen depth makes ScreenToWorldPoint return a point at the
                // object's distance from the camera, so the drag follows the cursor at that depth.
                targetposition = Camera.main.WorldToScreenPoint(transform.position);
                mouseposition = Input.mousePosition;
                mouseposition.z = targetposition.z;
                if (transform.GetComponent<FurnitureItem>().decitem.itemtype == ItemType.im_walldecor)//墙壁装饰
                {
                    world = Camera.main.ScreenToWorldPoint(mouseposition);
                    Vector3 dir = transform.GetComponent<FurnitureItem>().decitem.itemdir;
                    // The coordinate along the wall facing (itemdir) is held and the matching temv
                    // component zeroed, so the item slides in the wall plane. A facing not along x
                    // or z holds nothing.
                    if (dir == Vector3.back || dir == Vector3.forward)
                    {
                        world.z = transform.position.z;
                        temv.z = 0;
                    }
                    else if (dir == Vector3.right || dir == Vector3.left)
                    {
                        world.x = transform.position.x;
                        temv.x = 0;
                    }
                }
                else
                {
                    world = Camera.main.ScreenToWorldPoint(mouseposition);
                    world.y = transform.position.y;
                    temv.y = 0;
                }
                transform.position = world + temv;
            }
        }
        /// <summary>
        /// temv is recomputed as the full step each frame, so the pivot lands on the cursor's world
        /// point at the current height with no grab offset.
        /// </summary>
        public void Translate1()
        {
            if (Input.GetMouseButtonUp(0))
            {
                iscollided = false;
            }
            if (Input.GetMouseButton(0))
            {
                if (Vector3.Distance(mousestartpos, Input.mousePosition) <= 2)
                {
                    return;
                }
                targetposition = Camera.main.WorldToScreenPoint(transform.position);
                mouseposition = Input.mousePosition;
                mouseposition.z = targetposition.z;
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                world.y = transform.position.y;
                temv = world - transform.position;
                transform.position = transform.position + temv;
            }
        }
        void Translate2()
        {
            // The first call after a pick or a new item only captures the start point and the
            // offset and keeps the current position; later calls compute curpos.
            if (GameobjectManager.Ispicking || isnew)
            {
                GameobjectManager.Ispicking = false;
                MousePosInit();
                world = Vector3.zero;
                isnew = false;
                curpos = transform.position;
                return;
            }
            if (Vector3.Distance(mousestartpos, Input.mousePosition) <= 2)
            {
                return;
            }
            targetposition = Camera.main.WorldToScreenPoint(transform.position);
            mouseposition = Input.mousePosition;
            mouseposition.z = targetposition.z;
            if (transform.GetComponent<FurnitureItem>().decitem.itemtype == ItemType.im_walldecor)//墙壁装饰
            {
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                Vector3 dir = transform.GetComponent<FurnitureItem>().decitem.itemdir;
                if (dir == Vector3.back || dir == Vector3.forward)
                {
                    world.z = transform.position.z;
                    temv.z = 0;
                }
                else if (dir == Vector3.right || dir == Vector3.left)
                {
                    world.x = transform.position.x;
                    temv.x = 0;
                }
            }
            else
            {
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                world.y = transform.position.y;
                temv.y = 0;
            }
            curpos = world + temv;
        }
        void Translate3()
        {
            transform.position = curpos;
        }
        /// <summary>
        /// Moves along one named axis: that coordinate of the current position is replaced by the
        /// cursor's world value plus temv. For example, an object at (1, 0, 2) with cursor world y
        /// 1.5 and temv.y -0.2 moves to (1, 1.3, 2). Wall decor uses the wall-plane rule unless
        /// transtype is "coords".
        /// </summary>
        void Translate4(string axis)
        {
            if (isnew)
            {
                MousePosInit();
                isnew = false;
                world = Vector3.zero;
                curpos = transform.position;
                return;
            }
            targetposition = Camera.main.WorldToScreenPoint(transform.position);
            mouseposition = Input.mousePosition;
            mouseposition.z = targetposition.z;

            if (transform.GetComponent<BaseItemComponent>().decitem.itemtype == ItemType.im_walldecor && transtype != "coords")//墙壁装饰
            {
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                Vector3 dir = transform.GetComponent<BaseItemComponent>().decitem.itemdir;
                if (dir == Vector3.back || dir == Vector3.forward)
                {
                    world.z = transform.position.z;
                    temv.z = 0;
                }
                else if (dir == Vector3.right || dir == Vector3.left)
                {
                    world.x = transform.position.x;
                    temv.x = 0;
                }
            }
            else
            {
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                if (axis == "x")
                {
                    Vector3 v = transform.position;
                    v.x = world.x + temv.x;
                    world = v;
                }
                if (axis == "y")
                {
                    Vector3 v = transform.position;
                    v.y = world.y + temv.y;

                    world = v;
                }
                if (axis == "z")
                {
                    Vector3 v = transform.position;
                    v.z = world.z + temv.z;
                    world = v;
                }
            }
            curpos = world;
        }
        void Translate5()
        {
            // The object's layer is set to 2 only for the ray cast and restored before the hit
            // point becomes curpos.
            int layer = transform.gameObject.layer;
            transform.gameObject.layer = 2;
            PickerManager.RayHit(-272630277);
            transform.gameObject.layer = layer;
            curpos = PickerManager.Hitpoint;
        }
        /// <summary>
        /// Records the press pixel and sets temv to the object position minus the cursor's world
        /// point at the object's depth. For example, an object at (2, 0, 5) with the cursor at
        /// (1.5, 0, 5.2) gives (0.5, 0, -0.2).
        /// </summary>
        void MousePosInit()
        {
            mousestartpos = Input.mousePosition;
            targetposition = Camera.main.WorldToScreenPoint(transform.position);
            mouseposition = Input.mousePosition;
            mouseposition.z = targetposition.z;
            mouseposition = Camera.main.ScreenToWorldPoint(mouseposition);
            temv = transform.position - mouseposition;
        }
        void DrawBox()
        {
            Bounds bounds = transform.GetComponent<Collider>().bounds;
            Area area = new Area(new Vector3(bounds.center.x, 0, bounds.center.z), bounds.size.x, bounds.size.z, 0);
            // Builds a box from the collider's world bounds and keeps the result in db.
            db = transform.gameObject.DrawBox(bounds.center, bounds.size);
        }
    }
    /// <summary>
    /// Keeps a DrawBoundBox on the object matched to its collider bounds.
    /// </summary>
    class GameobjectDrawBoundBehavious : GameobjectBehavious
    {
        Transform transform;

        Bounds bounds;
        DrawBoundBox dbb;
        public GameobjectDrawBoundBehavious(Transform _trans)
        {
            transform = _trans;

            Init();
        }
        void Init()
        {
            dbb = transform.gameObject.AddComponent<DrawBoundBox>();
            // bounds is still the default here (zero centre and size) because only
            // ExecuteBehavious fills it, so the first real box appears on the first
            // ExecuteBehavious.
            dbb.InitBound(bounds.center, bounds.size);
        }
        public override void ExecuteBehavious()
        {
            // Re-read on every call so the box follows moves and scaling.
            bounds = transform.GetComponent<Collider>().bounds;
            dbb.InitBound(bounds.center, bounds.size);
        }
    }
    class GameobjectHighLightBehavious : GameobjectBehavious
    {
        Transform transform;
        HighlightableObject ho;

        public GameobjectHighLightBehavious(Transform _trans)
        {
            // The HighlightingEffect is added to the main camera only if it is missing, so several
            // highlighted objects share one.
            if (!Camera.main.GetComponent<HighlightingEffect>())
            {
                Camera.main.gameObject.AddComponent<HighlightingEffect>();
            }
            transform = _trans;
            Init();
        }
        void Init()
        {
            ho = transform.gameObject.AddComponent<HighlightableObject>();
            // Starts flashing between the highlight colour and 75 % of it.
            ho.FlashingOn(Global.HighLightColor, Global.HighLightColor * 0.75f);
        }
        /// <summary>
        /// Does nothing; the highlight is driven only through the public methods below.
        /// </summary>
        public override void ExecuteBehavious()
        {

        }
        public void Destroy()
        {
            UnityEngine.Object.Destroy(transform.GetComponent<HighlightableObject>());
        }
        /// <summary>
        /// 取消高亮
        /// </summary>
        public void HightLightOff()
        {
            ho.FlashingOff();
        }
        /// <summary>
        /// 显示高亮
        /// </summary>
        public void EnableHightLight()
        {
            ho.enabled = true;
        }
        /// <summary>
        /// 取消高亮
        /// </summary>
        public void UnableHightLight()
        {
            ho.enabled = false;
        }
        public void UpdataParam(Color col1, Color col2, float freg)
        {
            ho.FlashingParams(col1, col2, freg);
        }
    }

    #region Rotate

    /// <summary>
    /// ChangeObjParam stores a rotation step and clears forbit; the next ExecuteBehavious starts
    /// one animated rotation and sets forbit again.
    /// </summary>
    public class GameobjectRotateBehavious : GameobjectBehavious
    {
        Transform transform;
        bool forbit;
        Vector3 axis;
        Vector3 startangles;
        public Vector3 Axis
        {
            get { return axis; }
            set { axis = value; }
        }
        /// <summary>
        /// Length of one rotation animation, in seconds.
        /// </summary>
        float totaltime = 0.15f;
        public float curangle = 0;
        float ratatevalue;
        public Vector3 cureulerangle=new Vector3();
        public GameobjectRotateBehavious(Transform _trans)
        {
            transform = _trans;
            Init();
        }

        void Init()
        {
            axis = Vector3.up;
            forbit = true;
            startangles = transform.localEulerAngles;
        }

        public override void ExecuteBehavious()
        {
            // forbit is reset after each call, so each parameter change gives at most one
            // animation even though ExecuteBehavious is called again.
            if (!forbit && transform)
            {
                Common.Coroutine(Rotate1(ratatevalue));
            }
            forbit = true;
        }
        /// <summary>
        /// Snaps without animation: it restores the angles captured at construction and applies
        /// curangle about axis.
        /// </summary>
        public void Rotate()
        {
            transform.localEulerAngles = startangles;
            transform.Rotate(axis, curangle, Space.Self);
        }

        /// <summary>
        /// Applies the step in increments of (a − r), so the total is exactly angle however the
        /// frame times vary. For example, 90° with 0.05 s frames gives a = 1/3, 2/3, 1, which is
        /// 30° per frame. Clamping a keeps the last step from overshooting.
        /// </summary>
        IEnumerator Rotate1(float angle)
        {
            float a = 0, r = 0;
            doing = true;
            while (a < 1)
            {
                yield return null;
                a += Time.smoothDeltaTime / totaltime;
                a = Mathf.Clamp01(a);
                if (transform)
                {
                    transform.Rotate(axis, angle * (a - r), Space.Self);
                }
                r = a;
            }
            doing = false;
        }
        /// <summary>
        /// Takes an absolute angle (a float) and turns the shorter way. From curangle 350 to 10,
        /// the difference of -340 gets d = 360, giving a step of +20. From 10 to 350 the step is
        /// -20.
        /// </summary>
        public override void ChangeObjParam<T>(T t)
        {
            forbit = false;
            float value = (float)(object)t;
            float d = 0;            
            if (value - curangle > 180)
            {
                d = -360;
            }
            else if (value - curangle < -180)
            {
                d = 360;
            }
            ratatevalue = value + d - curangle;
            curangle = value;
        }
        /// <summary>
        /// Takes u as a relative step used as given. curangle is not updated, so a later Rotate()
        /// ignores this step.
        /// </summary>
        public override void ChangeObjParam<U, V>(U u, V v)
        {
            forbit = false;
            float value = (float)(object)u;
            ratatevalue = value;
        }
    }

    #endregion

    #region Scale
    /// <summary>
    /// Applies a Vector3 scale (T must be a Vector3) once per ChangeObjParam. localScale is
    /// firscale times scale per component, and with firscale fixed at one that is scale itself.
    /// </summary>
    public class GameobjectScaleBehavious : GameobjectBehavious
    {
        Transform transform;
        bool forbit;
        public Vector3 scale;
        Vector3 firscale;
        public Vector3 mirrore;
        public GameobjectScaleBehavious(Transform _trans)
        {
            transform = _trans;
            Init();
        }
        void Init()
        {
            forbit = true;
            firscale = Vector3.one;
            mirrore = Vector3.one;
            scale = Vector3.one;
        }
        public override void ExecuteBehavious()
        {
            if (!forbit)
            {
                Scale();
            }
            forbit = true;
        }
        public void Scale()
        {
            transform.localScale = firscale.Mul(scale);
        }
        public override void ChangeObjParam<T>(T t)
        {
            forbit = false;
            scale = (Vector3)(object)t;
        }
    }

    #endregion

    /// <summary>
    /// 具体的对家具物体的控制行为
    /// （用作围绕边线的保持家具在墙体以内）
    /// </summary>
    public class GameobjectKeepInsideBehavious : GameobjectBehavious
    {
        /// <summary>
        /// Keeps the object inside the region in boundpos and boundsize. That region comes from
        /// EncircleFrame through GetBound when dir is up, or directly from ChangeObjParam&lt;U,
        /// V&gt;.
        /// </summary>
        private Transform transform;
        private Vector3 boxpos;
        private Vector3 boxsize;


        private Vector3 oldpos;
        public EncircleFrame encircle;
        /// <summary>
        /// Selects which axes are clamped: up clamps x and z, right clamps x and y, and forward
        /// clamps z and y. Any other value clamps nothing.
        /// </summary>
        public Vector3 dir;
        public Vector3 boundsize;
        public Vector3 boundpos;

        /// <summary>
        /// When true, ExecuteBehavious skips the clamp. It is not set inside this class, so it
        /// starts false.
        /// </summary>
        public bool forbit;

        Vector3 bpos;
        bool istriggered;
        //DrawLine
        DrawBoundBox db;

        public GameobjectKeepInsideBehavious(Transform _trans)
        {
            transform = _trans;
            // Points BB at the parameterless IsInside.
            BB = new BehaviousBody(IsInside);
            Init();
        }

        void Init()
        {
            // Store values
            boxsize = transform.GetComponent<Collider>().bounds.size;
            encircle = new EncircleFrame();
        }

        public override void ExecuteBehavious()
        {
            if (forbit)
                return;
            BB();
        }

        // Check that we're inside the boundary
        public void IsInside()
        {
            // Clamps with the region stored so far and only then refreshes it, so a new region
            // applies from the next call.
            transform.position = GetInsidepos();

            GetBound();
        }
        bool IsInside(Vector3 boundpos, Vector3 boundsize)
        {
            Vector3 newpos = GetInsidepos();
            transform.position = newpos;

            return false;
        }

        /// <summary>
        /// Refreshes the region first and returns the clamped position without moving the object.
        /// </summary>
        public Vector3 IsInside1()
        {

            GetBound();

            Vector3 newpos = GetInsidepos();
            return newpos;
        }

        /// <summary>
        /// The pivot's offset from the region centre is clamped per axis when the pivot offset plus
        /// half the box reaches past the region's half size. For example, a region of width 4 at 0,
        /// a box of width 1 and x = 1.8 give 1.8 + 0.5 &gt; 2, so x becomes (4 − 1) / 2 = 1.5.
        /// </summary>
        public Vector3 GetInsidepos()
        {
            Vector3 overlap = Vector3.zero;

            Vector3 boxcenter = transform.GetComponent<Collider>().bounds.center;

            boxpos = transform.position;
            Vector3 poffset = boxpos - boundpos;
            Vector3 relsize = ExVector.Abs(poffset) + boxsize * 0.5f;
            Vector3 maxoffset = (boundsize - boxsize) * 0.5f;

            if (relsize.x > boundsize.x * 0.5f)
            {
                if (dir == Vector3.up || dir == Vector3.right)
                {
                    if (poffset.x > 0)
                    {
                        poffset.x = maxoffset.x;
                    }
                    else
                    {
                        poffset.x = -maxoffset.x;
                    }
                }
            }

            if (relsize.z > boundsize.z * 0.5f)
            {
                if (dir == Vector3.up || dir == Vector3.forward)
                {
                    if (poffset.z > 0)
                    {
                        poffset.z = maxoffset.z;
                    }
                    else
                    {
                        poffset.z = -maxoffset.z;
                    }
                }
            }

            if (relsize.y > boundsize.y * 0.5f)
            {
                if (dir == Vector3.right || dir == Vector3.forward)
                {
                    if (poffset.y > 0)
                    {
                        poffset.y = maxoffset.y;
                    }
                    else
                    {
                        poffset.y = -maxoffset.y;
                    }
                }
            }

            return poffset + boundpos - overlap;
        }

        public void IsCollided(Vector3 pos)
        {
            bpos = pos;
            istriggered = true;
        }

        /// <summary>
        /// Box size is re-read every call. The region is recomputed only when dir is up; other
        /// directions keep the one given by ChangeObjParam.
        /// </summary>
        public void GetBound()
        {

            boxsize = transform.GetComponent<Collider>().bounds.size;

            if (dir == Vector3.up)
            {
                Bound bd = UpdataBound();
                boundpos = bd.boundpos;
                boundsize = bd.boundsize;
            }
        }

        /// <summary>
        /// Probes with the two centre lines of the object's footprint (mode 1). The region is
        /// bounded by the nearest outline sides around the object's centre, taken from the side
        /// lists that a caller fills through the public encircle field.
        /// </summary>
        public Bound UpdataBound()
        {
            encircle.BoundBoxInit(transform.gameObject, 1);

            return encircle.GetBound();
        }

        public override void ChangeObjParam<T>(T t)
        {

        }

        public override void ChangeObjParam<U, V>(U u, V v)
        {
            // u is the region centre and v its size; both must be Vector3.
            boundpos = (Vector3)(object)u;
            boundsize = (Vector3)(object)v;
        }

        /// <summary>
        /// Draws the first two probe sides, so it needs BoundBoxInit to have produced at least two
        /// sides; mode 1 gives exactly two.
        /// </summary>
        internal void DrawLine()
        {
            db.DrawLine(vxy(encircle.boxsides[0].vertex1), vxy(encircle.boxsides[0].vertex2));
            db.DrawLine(vxy(encircle.boxsides[1].vertex1), vxy(encircle.boxsides[1].vertex2));
        }

        Vector3 vxy(Vector3 v)
        {
            // Maps a side point (x, y) to world (x, collider height + 0.1, y), so the line shows
            // just above the object.
            return new Vector3(v.x, transform.GetComponent<Collider>().bounds.size.y + 0.1f, v.y);
        }
    }

    /// <summary>
    /// Stops an item passing into the floor, the ceiling or other items while it is moved along
    /// dir. With Ctrl held, it ray casts from the item's centre and treats the hit as an obstacle;
    /// otherwise it picks a collider under or over the item's footprint and limits y against it.
    /// opos holds the last accepted position and is returned to refuse a move.
    /// </summary>
    public class GameobjectKeepoutBehavious : GameobjectBehavious
    {
        private List<Bound> bounds = new List<Bound>();
        private List<GameObject> gobjs = new List<GameObject>();

        /// <summary>
        /// Starts true in Init, so ExecuteBehavious does nothing until a caller clears it.
        /// </summary>
        internal bool forbit;
        Vector3 opos = Vector3.zero;
        private Transform transform;
        private Bound bound;
        Bound itembound;
        internal Vector3 dir;
        Vector3 temv;
        internal bool isctrl;

        DecorateItem deitem;
        //Project
        Bound vbound;
        Vector3 itemcenter;
        Vector3 dir1;

        public GameobjectKeepoutBehavious()
        {

        }
        public GameobjectKeepoutBehavious(Transform _trans)
        {
            transform = _trans;
            Init();
        }

        void Init()
        {
            forbit = true;
            deitem = transform.GetComponent<BaseItemComponent>().decitem;

            itembound = GetBound1(transform.gameObject);
            itemcenter = itembound.boundpos;
            // temf is the distance from the pivot to the mesh centre. Wall decor, ceiling items
            // and items whose pivot is within 0.01 of that centre start opos at x = 0 and z = 0 at
            // the current height. The first comparisons against opos then use the origin for those
            // axes.
            float temf = (transform.position - GetMeshCenter()).magnitude;
            opos = transform.position;
            if (deitem.itemtype == ItemType.im_walldecor || temf <= 0.01f)
            {
                opos = new Vector3(0, transform.position.y, 0);
            }
            else if (deitem.itemtype == ItemType.im_ceiling)
            {
                opos = new Vector3(0, transform.position.y, 0);
            }

            GetRoomJiaJu();
        }
      

        Vector3 GetMeshCenter()
        {
            if (transform.GetComponent<MeshRenderer>())
                return transform.GetComponent<MeshRenderer>().bounds.center;
            return transform.position;
        }

        /// <summary>
        /// Other items are candidates only while Ctrl is held. Those of the three listed types in
        /// the same plan qualify, excluding this item and anything on layer 22. Floor and ceiling
        /// are always added last, so GetBound tests furniture before them.
        /// </summary>
        void GetRoomJiaJu()
        {
            gobjs.Clear();
            DecoratePlan decpl = deitem.decorateplan;
            if (InputManager.IsCtrl)
            {
                foreach (var item in decpl.decorateitems)
                {
                    if (item.itemtype == ItemType.im_jiaju || item.itemtype == ItemType.im_ceiling || item.itemtype == ItemType.im_walldecor)
                    {
                        if (item.itemgameobj.layer != 22 && item != deitem)
                        {
                            gobjs.Add(item.itemgameobj);
                        }
                    }
                }
            }
            gobjs.Add(decpl.room.mfloor.mfloor);
            gobjs.Add(decpl.room.mceiling.mceiling);
        }

        /// <summary>
        /// Ctrl selects the ray-cast path. The item's bounds are re-read after moving so the next
        /// ray starts from the new centre.
        /// </summary>
        public override void ExecuteBehavious()
        {
            if (forbit)
                return;
            if (InputManager.IsCtrl)
            {
                GetBound2();
                transform.position = GetInsidepos2();
            }
            else
            {
                GetBound();
                transform.position = GetInsidepos();
            }
            itembound = GetBound1(transform.gameObject);
            itemcenter = itembound.boundpos;
        }
        private void GetBound2()
        {
            itembound = GetBound1(transform.gameObject);
            // temv shifts the test point by half the item's height: up for floor items, down for
            // ceiling items, and not at all for wall decor.
            temv = new Vector3(0, itembound.boundsize.y * 0.5f, 0);

            switch (deitem.itemtype)
            {
                case ItemType.im_walldecor:
                    temv = Vector3.zero;
                    break;
                case ItemType.im_ceiling:
                    temv *= -1;
                    break;
            }

            dir1 = ExVector.Abs(dir);
            Vector3 pos = transform.position;

            // dir1 points along the positive axes of dir and is flipped when any coordinate of the
            // position has fallen below opos. For example, dir (0, −1, 0) gives (0, 1, 0), or (0,
            // −1, 0) after moving down.
            if (pos.x < opos.x || pos.y < opos.y || pos.z < opos.z)
            {
                dir1 *= -1;
            }

            int layer = transform.gameObject.layer;
            transform.gameObject.layer = 2;
            // The ray starts at the item's centre and excludes layers 2, 9, 22 and 28. The item
            // sits on layer 2 during the cast and gets its own layer back afterwards.
            PickerManager.RayHit(~((1 << 2) | (1 << 9) | (1 << 22) | (1 << 28)), itemcenter, dir1);
            transform.gameObject.layer = layer;

            if (PickerManager.HitObj != null)
            {
                Vector3 center = PickerManager.Hitpoint;
                // The obstacle is a 1-unit cube whose near face lies on the hit point. Without a
                // hit, the previous vbound is kept.
                vbound = new Bound
                {
                    boundpos = center + dir1 * 0.5f,
                    boundsize = Vector3.one
                };
            }
        }

        /// <summary>
        /// On each axis where dir1 is non-zero, a position on the far side of opos against dir1 is
        /// refused. Otherwise the offset is capped so the item's box stops at the obstacle's face.
        /// For example, a hit at y = 5 going up gives an obstacle centre of 5.5; a floor item 2
        /// high at y 3.8 gives offset −0.7, which is capped to −1.5, so y becomes 3.0 and the
        /// item's top meets 5.
        /// </summary>
        Vector3 GetInsidepos2()
        {
            // No hit yet, so nothing is in the way and the move is accepted as it is.
            if (vbound == null)
            {
                opos = transform.position;
                return opos;
            }

            Vector3 offset = transform.position - vbound.boundpos + temv;
            Vector3 size = (vbound.boundsize + itembound.boundsize) * 0.5f;

            /// 处理 y轴
            /// 
            if (dir1.y > 0)
            {
                if (transform.position.y < opos.y)
                {
                    return opos;
                }

                if (offset.y > -size.y)
                    offset.y = -size.y;
            }
            else if (dir1.y < 0)
            {
                if (transform.position.y > opos.y)
                {
                    return opos;
                }
                if (offset.y < size.y)
                    offset.y = size.y;
            }

            /// 处理x轴

            if (dir1.x < 0)
            {
                if (transform.position.x > opos.x)
                {
                    return opos;
                }
                if (offset.x < size.x)
                    offset.x = size.x;
            }
            else if (dir1.x > 0)
            {
                if (transform.position.x < opos.x)
                {
                    return opos;
                }
                if (offset.x > -size.x)
                    offset.x = -size.x;
            }
            /// 处理z 轴

            if (dir1.z > 0)
            {
                if (transform.position.z < opos.z)
                {
                    return opos;
                }
                if (offset.z > -size.z)
                    offset.z = -size.z;
            }
            else if (dir1.z < 0)
            {
                if (transform.position.z > opos.z)
                {
                    return opos;
                }
                if (offset.z < size.z)
                    offset.z = size.z;
            }
            opos = offset - temv + vbound.boundpos;
            return opos;
        }
        /// <summary>
        /// Only y is limited, and x and z pass through unchanged. With dir down, the item rests on
        /// top of the bound. For example, a floor collider centred at y −0.05 and 0.1 high with a
        /// floor item 1 high at y −0.3 gives y = 0.0. A rise above opos by more than 0.0001 is
        /// refused.
        /// </summary>
        private Vector3 GetInsidepos()
        {
            if (bound == null)
            {
                opos = transform.position;
                return opos;
            }


            Vector3 offset = transform.position - bound.boundpos + temv;
            Vector3 size = (bound.boundsize + itembound.boundsize) * 0.5f;

            if (dir.y > 0)
            {
                if (opos.y - transform.position.y > 0.0001f)
                {
                    return opos;
                }


                if (offset.y > -size.y)
                    offset.y = -size.y;
            }
            else if (dir.y < 0)
            {
                ///上下不能超出边界
                if (transform.position.y - opos.y > 0.0001f)
                {
                    return opos;
                }
                if (offset.y < size.y)
                    offset.y = size.y;
            }
            else if (dir.x != 0 || dir.z != 0)
            {
                if (InputManager.IsCtrl)
                    offset.y = size.y;
            }
            opos = offset - temv + bound.boundpos;
            return opos;
        }

        /// <summary>
        /// For a vertical dir, casts from the item's centre and replaces maxpos.y with the hit
        /// height when something is hit.
        /// </summary>
        private Vector3 GetMaxpos(Vector3 dir, Vector3 maxpos)
        {
            if (dir.y != 0)
            {
                PickerManager.RayHit(~((1 << 2) | (1 << 9) | (1 << 22) | (1 << 28)), itembound.boundpos, dir);
                if (PickerManager.HitObj != null)
                {
                    maxpos.y = PickerManager.Hitpoint.y;
                }

            }
            return maxpos;
        }

        void GetBound()
        {
            // The candidate list is rebuilt first so it follows the current Ctrl state.
            GetRoomJiaJu();

            itembound = GetBound1(transform.gameObject);
            temv = new Vector3(0, itembound.boundsize.y * 0.5f, 0);

            switch (deitem.itemtype)
            {
                case ItemType.im_walldecor:
                    temv = Vector3.zero;
                    break;
                case ItemType.im_ceiling:
                    temv *= -1;
                    break;
            }


            bounds.Clear();
            foreach (var item in gobjs)
            {
                ItemType itype = item.GetComponent<BaseItemComponent>().decitem.itemtype;

                // Moving up skips furniture and untyped items, and any other direction skips
                // ceiling items. Each candidate needs a BaseItemComponent, floor and ceiling
                // included.
                if (dir.y > 0)
                {
                    /// 物体放在另外一个物体的顶部
                    if (itype == ItemType.im_jiaju || itype == default(ItemType))
                        continue;
                }
                if (dir.y < 0 || dir.x != 0 || dir.z != 0)
                {
                    /// 物体放在地板上 或者左右
                    if (itype == ItemType.im_ceiling || itype == ItemType.it_hungceiling)
                        continue;
                }
                bound = GetBound1(item);

                // The loop stops at the first overlap, so bounds holds at most one entry, and the
                // sort and the pick below both return that entry.
                if (IsProjectionOverlap(bound, itembound, transform.position + temv))
                {
                    bounds.Add(bound);
                    break;
                }
            }

            if (bounds.Count == 0)
            {
                // bound was overwritten with the last candidate tested, so it is cleared when none
                // overlapped.
                bound = null;
            }
            else
            {
                bounds.Sort((Bound a, Bound b) =>
                {
                    float fa = a.boundpos.y + a.boundsize.y * 0.5f;
                    float fb = b.boundpos.y + b.boundsize.y * 0.5f;
                    return fa.CompareTo(fb);
                });

                if (dir.y > 0)
                {
                    bound = bounds[0];
                }
                else if (dir.y < 0 || dir.x != 0 || dir.z != 0)
                {
                    bound = bounds[bounds.Count - 1];
                }
            }

        }
        /// <summary>
        /// Overlap in the x–z plane only, using strict less-than. For example, a bound 2 wide at 0
        /// and an item 1 wide give a limit of 1.5: x = 1.4 overlaps and x = 1.5 does not.
        /// </summary>
        bool IsProjectionOverlap(Bound bound, Bound itembound, Vector3 pos)
        {
            Vector3 offset = pos - bound.boundpos;
            offset = ExVector.Abs(offset);
            Vector3 boundsize = (bound.boundsize + itembound.boundsize) * 0.5f;
            if (offset.x < boundsize.x && offset.z < boundsize.z)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// World-space collider box of the object; the object must have a Collider.
        /// </summary>
        Bound GetBound1(GameObject gameObject)
        {
            return new Bound
            {
                boundpos = gameObject.GetComponent<Collider>().bounds.center,
                boundsize = gameObject.GetComponent<Collider>().bounds.size
            };
        }

    }
}
