/*
 * Holds the state of one placed decoration item and the virtual hooks that subclasses override to
 * act on it. SetParam copies size, scale, type, room and goods ids from a DecorateItem. ItemInit
 * then exposes the texture values through Obparam. ExeBehaviour(ObjBehaviour) routes an operation
 * to Remove, Replace, a copy or the parameterless ExeBehaviour, then resets
 * CommandManager.undoredo.
 */
using UnityEngine;
using System.Collections;

public class BaseItemComponent : MonoBehaviour
{
    //装饰物
    public DecorateItem decitem;
    //缩放
    private Vector3 scale;

    public Vector3 Scale
    {
        get
        {
            return scale;
        }
        set
        {
            scale = value;
        }
    }
    //size
    private Vector3 size;

    public Vector3 Size
    {
        get
        {
            return size;
        }
        set
        {
            size = value;
        }
    }
    //操作类型
    public ItemType itemtype;
    //场景id
    public string roomid;
    //商品id
    public string goodid;
    //操作数组
    private object[] obparam = new object[9];

    /// <summary>
    /// Nine slots; for texture items ItemInit writes slot 1 (texture offset), slot 2 (scale) and
    /// slot 3 (size).
    /// </summary>
    public object[] Obparam
    {
        get
        {
            return obparam;
        }
        set
        {
            obparam = value;
        }
    }

    //undo
    public object undoparam;
    //redo
    public object redoparam;

    public ICommand curcommand;

    public bool isnewcommand=false;

    public bool isswitchapi=false;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    //物品的初始化：贴图给控制面板填参数(1贴图位移，2贴图缩放系数，3贴图尺寸)
    public virtual void ItemInit()
    {
        // Only texture items fill the slots. A missing material gives a zero offset instead of a
        // null access.
        if (decitem is TextureItem)
        {
            Obparam[1] = decitem.itemmat ? (Vector3)decitem.itemmat.mainTextureOffset : Vector3.zero;
            Obparam[2] = Scale;
            Obparam[3] = Size;
        }
    }
    //执行具体行为  选中物品的具体行为
    public virtual void ExeBehaviour()
    {

    }

    public virtual void ExeBehaviour(ObjBehaviour obetype)
    {
        // Rotate, Mirror, Scale and Trans all go to the parameterless ExeBehaviour, so the
        // subclass override decides what happens. None does nothing.
        switch (obetype)
        {
            case ObjBehaviour.None:
                break;
            case ObjBehaviour.Remove:
                Remove();
                break;
            case ObjBehaviour.Rotate:
                ExeBehaviour();
                break;
            case ObjBehaviour.Mirror:
                ExeBehaviour();
                break;
            case ObjBehaviour.Scale:
                ExeBehaviour();
                break;
            case ObjBehaviour.Trans:
                ExeBehaviour();
                break;
            case ObjBehaviour.Copy:
                (this as FurnitureItem).FurnitureCopy();
                break;
            case ObjBehaviour.Replace:
                Replace();
                break;

        }
        // Runs after every case, None included.
        CommandManager.undoredo = 0;
    }

    public virtual void PhyExeBehaviour()
    {
    }

    //移除
    public virtual void Remove()
    {

    }
    //替换
    public virtual void Replace()
    {
    }
    //非枚举类型
    public virtual void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {

    }
    /*设置物品的相关属性  装饰物品大小，装饰物体*/
    public virtual void SetParam(Vector3 decoratesize, DecorateItem ditem)
    {
        // A null item leaves every field unchanged rather than clearing it.
        if (ditem != null)
        {
            Size = decoratesize;
            decitem = ditem;
            goodid = ditem.itemgoodsid;
            Scale = ditem.itemscale;
            itemtype = ditem.itemtype;
            roomid = ditem.itemroomname;
        }
    }

    public virtual void OnDisable()
    {

    }

    public virtual void SwitchApi()
    {

    }

    public void SetParam<T>(object result)
    {
        // Result must be a boxed Vector3, or the unboxing cast throws. Scale is then read back
        // from the item so the two agree.
        decitem.itemscale = (Vector3)result;
        Scale = decitem.itemscale;
    }

    public void SaveParam()
    {
        if (decitem != null)
        {
            decitem.SaveParam();
        }
    }

    public ICommand GetCommand(ObjBehaviour objbehaviour)
    {
        return curcommand;
    }

    public Vector3 Axis
    {
        get
        {
            // A zero cross product means the transform axis is parallel or antiparallel to the
            // item's forward. Up is tested first, then forward, then right, and up is also the
            // default. For example, if the forward equals transform.right, the first two crosses
            // are non-zero and the result is Vector3.right.
            Vector3 xyz = decitem.GetForward();

            Vector3 dir = Vector3.up;
            //第一种判断方法
            if (Vector3.Cross(transform.up, xyz) == Vector3.zero)
            {
                dir = Vector3.up;
            }
            //第二种判断方法
            else if (Vector3.Cross(transform.forward, xyz) == Vector3.zero)
            {
                dir = Vector3.forward;
            }

            else if (Vector3.Cross(transform.right, xyz) == Vector3.zero)
            {
                dir = Vector3.right;
            }

            return dir;
        }
    }

    public float GetEulerAngles(Vector3 axis)
    {
        ///获取全局的方向的问题
        Vector3 v1 = WELDAREX.Extand.ExVector.Mul(transform.localEulerAngles, axis);
        float result = v1.x + v1.y + v1.z;
        return result;
    }

    public IEnumerator MaterialTrans(Vector2 offset)
    {
        // Waits one frame, then updates the stored position and the material offset together.
        yield return null;

        decitem.itempos = WELDAREX.Extand.ExVector.V2TV3(decitem.itempos, offset, 1);

        decitem.itemmat.mainTextureOffset = offset;
    }

    public void TextureRotate(float angle, GameObject go)
    {
        // The angle is reset rather than reduced: 370 becomes 0, while exactly 360 is kept.
        if (decitem.itempos.z > 360)
        {
            decitem.itempos.z = 0;
        }

        decitem.relativepos = decitem.itempos;
        Common.RotateUV(go, angle);
    }

}
