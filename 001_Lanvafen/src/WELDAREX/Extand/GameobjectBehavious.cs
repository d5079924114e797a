using UnityEngine;
using System.Collections;
using WELDAREX.Extand;
using DG.Tweening;

namespace WELDAREX.Extand
{
    public abstract class GameobjectBehavious : IBehavious
    {
        public GameObject Obj { get; set; }
        public delegate void BehaviousBody();
        public BehaviousBody BB;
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
    /// Works out a drag target into curpos; Translate3 then applies it, so a computed position only
    /// takes effect once BB runs.
    /// </summary>
    class GameobjectTransBehavious : GameobjectBehavious
    {
        public Vector3 curpos;
        public bool isnew = false;
        public bool iscollided = false;
        Transform transform;
        float pspeed;
        string transtype=string.Empty;
        InputBehavice inputdrag;
        Vector3 world;

        Vector3 targetposition;
        Vector3 mouseposition;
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
            // BB runs when the pointer is not over UI, during an undo or redo, or when there is no
            // InputManager.
            if (InputManager.Instance && InputManager.Instance.IsOverUI() == false)
            {
                BB();
            }
            else if (CommandManager.undoredo != 0 || (InputManager.Instance == null))
            {
                BB();
            }
            // Releasing the mouse clears the grab offset so the next drag does not reuse it.
            if (Input.GetMouseButtonUp(0))
            {
                temv = Vector3.zero;
            }
        }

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
        /// A string argument "scheme2" places the item on the ray hit point. Any other string needs
        /// the form "type_axis", or Split()[1] throws. Any argument that is not a string must be a
        /// bool.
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
        /// "unredo" sets curpos directly so undo and redo can restore a position.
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
            if (InputPag.Instance.InputMove(0))
            {
                TransGameobject(InputPag.Instance.InputGetAxis("Mouse X"), 0, InputPag.Instance.InputGetAxis("Mouse Y"));
            }
        }
        void TransGameobject(float x1, float y1, float z1)
        {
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
                // Moves of 2 pixels or less from the press point are ignored so a click does not
                // nudge the item.
                if (Vector3.Distance(mousestartpos, Input.mousePosition) <= 2)
                {
                    return;
                }
                targetposition = Camera.main.WorldToScreenPoint(transform.position);
                mouseposition = Input.mousePosition;
                // Using the item's own screen depth keeps the unprojected mouse point on the
                // item's depth.
                mouseposition.z = targetposition.z;
                if (transform.GetComponent<FurnitureItem>().decitem.itemtype == ItemType.im_walldecor)//墙壁装饰
                {
                    world = Camera.main.ScreenToWorldPoint(mouseposition);
                    Vector3 dir = transform.GetComponent<FurnitureItem>().decitem.itemdir;
                    // Wall decorations keep the coordinate along their facing direction so they
                    // stay on the wall.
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
            // The first call after a pick, or for a new item, only records the grab offset and the
            // current position.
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

            // With transtype "coords", wall decorations also take the per-axis path.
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
                // Only the named axis follows the mouse; the other axes keep the current position.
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
            // Layer 2 is Unity's Ignore Raycast layer, so the item does not hit itself. The
            // original layer is then restored.
            int layer = transform.gameObject.layer;
            transform.gameObject.layer = 2;
            PickerManager.RayHit(-272630277);
            transform.gameObject.layer = layer;
            curpos = PickerManager.Hitpoint;
        }
        void MousePosInit()
        {
            mousestartpos = Input.mousePosition;
            targetposition = Camera.main.WorldToScreenPoint(transform.position);
            mouseposition = Input.mousePosition;
            mouseposition.z = targetposition.z;
            mouseposition = Camera.main.ScreenToWorldPoint(mouseposition);
            // temv is the offset from the grab point to the pivot, so the item does not jump to
            // the cursor.
            temv = transform.position - mouseposition;
        }
        void DrawBox()
        {
            Bounds bounds = transform.GetComponent<Collider>().bounds;
            Area area = new Area(new Vector3(bounds.center.x, 0, bounds.center.z), bounds.size.x, bounds.size.z, 0);
            db = transform.gameObject.DrawBox(bounds.center, bounds.size);
        }
    }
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
            dbb.InitBound(bounds.center, bounds.size);
        }
        public override void ExecuteBehavious()
        {
            bounds = transform.GetComponent<Collider>().bounds;
            dbb.InitBound(bounds.center, bounds.size);
        }
    }
    /// <summary>
    /// Adds a HighlightingEffect to the main camera if it has none, then starts the object
    /// flashing.
    /// </summary>
    class GameobjectHighLightBehavious : GameobjectBehavious
    {
        Transform transform;
        HighlightableObject ho;

        public GameobjectHighLightBehavious(Transform _trans)
        {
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
            ho.FlashingOn(Global.HighLightColor, Global.HighLightColor * 0.75f);
        }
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

        /// <summary>
        /// A rotation started by ChangeObjParam runs once, and forbit then blocks it until the next
        /// request.
        /// </summary>
        public override void ExecuteBehavious()
        {
            if (!forbit && transform)
            {
                Common.Coroutine(Rotate1(ratatevalue));
            }
            forbit = true;
        }
        public void Rotate()
        {
            transform.localEulerAngles = startangles;
            transform.Rotate(axis, curangle, Space.Self);
        }

        IEnumerator Rotate1(float angle)
        {
            float a = 0, r = 0;
            doing = true;
            while (a < 1)
            {
                yield return null;
                // a only accumulates the change since the last frame, so the total turned is
                // exactly angle even when frames vary.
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
        /// Takes a float as an absolute angle and rotates by the shortest way. Example: from 350 to
        /// 10 gives 10-360-350 = -340, so d=360 makes the step +20.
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
        /// The first argument must be a float; it is used as a relative rotation and curangle is
        /// left unchanged.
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
            // The scale is multiplied component-wise onto a base of (1,1,1), so it is an absolute
            // value, not a growing factor.
            transform.localScale = firscale.Mul(scale);
        }
        /// <summary>
        /// The argument must be a Vector3; it is applied on the next ExecuteBehavious.
        /// </summary>
        public override void ChangeObjParam<T>(T t)
        {
            forbit = false;
            scale = (Vector3)(object)t;
        }
    }

    #endregion
}
