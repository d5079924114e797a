/*
 * Keeps this object on the object named "floor". Start sets up a translation behaviour and a
 * keep-inside behaviour, and builds the keep-inside frame from the floor's bounds. Update then
 * runs both behaviours every frame. IsInside is a separate manual clamp on the x and z axes,
 * measured from the centre of a box.
 */
using UnityEngine;
using WELDAREX.Extand;

public class CollisionTest : MonoBehaviour {

    private Vector3 boundsize;
    private Vector3 boundpos;
    private Vector3 boxsize;
    GameobjectTransBehavious objtrans;
    private Renderer renderer1;
    private GameobjectKeepInsideBehavious objinside;

    private EncircleFrame encircle;
    private Vector3 oldpos;
    /// <summary>
    /// Needs an active object named "floor" that has a Collider. Without it, GameObject.Find
    /// returns null and the next call throws.
    /// </summary>
    private void Start()
    {
        objtrans = new GameobjectTransBehavious(transform);
        // The translation behaviour runs its Translate1 method as its body when ExecuteBehavious
        // is called.
        objtrans.BB = new GameobjectBehavious.BehaviousBody(objtrans.Translate1);
        boundsize = GameObject.Find("floor").GetComponent<Collider>().bounds.size;
        boundpos = GameObject.Find("floor").transform.position;
        objinside = new GameobjectKeepInsideBehavious(transform);
        
        objinside.encircle.Init(objinside.encircle.BoundBoxInit(GameObject.Find("floor"), 0));
        objinside.GetBound();
    }

    private void Update()
    {
        
        // Translation runs before the keep-inside step in each frame.
        objtrans.ExecuteBehavious();
        objinside.ExecuteBehavious();
    }
    private void FixedUpdate()
    {
       
    }

    /// <summary>
    /// Works in coordinates relative to the box centre. On an axis where the object's far edge
    /// passes the box's half-size, the centre is snapped to the matching edge of the safe area.
    /// Example: boundsize.x is 10, boxsize.x is 2 and pos.x is 5. Then offset is 6, which is more
    /// than 5, and safesize is 4, so pos.x becomes 4. The y axis is never clamped.
    /// </summary>
    private  bool IsInside(Vector3 boundpos,Vector3 boundsize)
    {
        //物体中心相对包围盒中心的位置
        Vector3 pos = transform.position - boundpos;

        //物体中心相对包围盒中心的位置偏移量（手动计算物体中心相对于包围盒边界的位置）
        Vector3 offsetpos = pos.Abs() + boxsize * 0.5f;

        //安全区域大小(包围盒大小-物体的尺寸)*0.5f
        Vector3 safesize = (boundsize - boxsize) * 0.5f;

        //大致判断物体是否全部超出BoxCollider
        if (offsetpos.x > boundsize.x * 0.5f)
        {
            if (pos.x > 0)
            {
                pos.x = safesize.x;
            }
            else
            {
                pos.x = -safesize.x;
            }
        }
        if (offsetpos.z > boundsize.z * 0.5f)
        {
            if (pos.z > 0)
            {
                pos.z = safesize.z;
            }
            else
            {
                pos.z = -safesize.z;
            }
        }
        // Turns the position back into world space by adding the box centre again.
        transform.position = pos + boundpos;
        return false;
    }
}
