/*
 * Sets itself up as a furniture item on layer 8, registers as a pickable object and turns
 * coordinate-gizmo events into transform operations. ItemInit must run to subscribe to
 * CoordinateXYZ, and OnDisable removes that subscription.
 */
using UnityEngine;
using WELDAREX.Extand;

public class TestItemComponent : BaseItemComponent,ITransenable,IItemTest
{
    //操作行为类型
    private GameobjectTransBehavious objtrans;

    //硬碰硬
    public GameobjectKeepoutBehavious objout;

    //设置碰撞类
    public GameobjectKeepoutBehavious Objout
    {
        get
        {
            return objout;
        }
        set
        {
            objout = value;
        }
    }

    private void Awake() 
    {
        transform.gameObject.layer = 8;
        decitem = new JiajuItem();
        decitem.itemtype = ItemType.im_jiaju;
    }

    private void Start()
    {
        InputManager.Instance.PickObject(gameObject);

        // objtrans exists only from here on, so ExeBehaviour before Start does nothing because of
        // its null check.
        objtrans = new GameobjectTransBehavious(transform);

        objout = new GameobjectKeepoutBehavious();
    }

    public override void ItemInit()
    {
        CoordinateXYZ.OnTransBehaviour += OnTransBehaviour;   
    }

    public override void OnDisable()
    {
        CoordinateXYZ.OnTransBehaviour -= OnTransBehaviour;
    }

    public override void ExeBehaviour()
    {
        if (objtrans != null)
        {
            objtrans.ExecuteBehavious();
        }
    }

    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        // Only Trans is handled, and the result must be a string. A string containing "coords" is
        // passed on as the axis. Any other string switches to scheme2 and executes at once, but
        // only when Global.OperationScheme is 1.
        if (objbehaviour == ObjBehaviour.Trans)
        {
            string roateaxis = (string)(object)result;
            if (roateaxis.Contains("coords"))
            {
                objtrans.ChangeObjParam<string>(roateaxis);
            }
            else
            {
                if (Global.OperationScheme == 1)
                {
                    objtrans.ChangeObjParam<string>("scheme2");
                    ExeBehaviour();
                }
            }
        }

    }

    private void OnTransBehaviour(object param, Vector3 dir)
    {
        ObjBehaviour ob;
        // The direction doubles as a code: (1,1,1) selects Rotate, (2,2,2) selects Scale, and
        // anything else selects Trans. For Trans, a non-zero vector also becomes the keep-out
        // direction.
        if (dir == Vector3.one)
        {
            ob = ObjBehaviour.Rotate;
        }
        else if (dir == Vector3.one * 2)
        {
            ob = ObjBehaviour.Scale;
        }
        else
        {
            if (dir != Vector3.zero)
            {
                Objout.dir = dir;
            }
            ob = ObjBehaviour.Trans;
        }
        SetParam<object>(ob, param);
        ExeBehaviour();
    }
    //执行具体行为  选中物品的具体行为
    public override void ExeBehaviour(ObjBehaviour obetype)
    {
        // Unlike the base version, this ignores the operation type and leaves
        // CommandManager.undoredo unchanged.
        if (objtrans != null)
        {
            objtrans.ExecuteBehavious();
        }
    }

    public void Update()
    {
         if (Input.GetKeyDown(KeyCode.Delete))
         {
            // Destroying the object also triggers OnDisable, which unsubscribes the gizmo handler.
            Destroy(gameObject);
         }
    }

    public void TransProc()
    {
    }
}
