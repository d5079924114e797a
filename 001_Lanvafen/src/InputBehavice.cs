/*
 * Wraps mouse checks behind a generic ExecuteBehavious<T> so callers read a result by type. Every
 * subclass returns a bool, so T must be bool or object, or the unboxing cast throws. The plain
 * click variant reports a fresh left-button press. The other two remember the press time and
 * position, then report once, a few frames later, depending on how far the pointer has moved.
 */
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 执行输入操作的类
/// </summary>
public abstract class InputBehavice : IBehavious
{
    /// <summary>
    /// 主要是为了做鼠标的射线检测
    /// </summary> 
    public GameObject Obj { get; set; }

    public abstract T ExecuteBehavious<T>();
    public void ExecuteBehavious()
    {

    }
}
/// <summary>
/// 点击行为
/// </summary>
public class InputClickBehavice : InputBehavice
{
    public override T ExecuteBehavious<T>()
    {
        return (T)(object)InputClick();
    }
    public InputClickBehavice()
    {

    }
    public bool InputClick()
    {
        return Input.GetMouseButtonDown(0);
    }
}


public class InputClick2Behavice : InputBehavice
{
    private bool newclick;
    private float oldtime;
    private Vector3 oldpos;
    public override T ExecuteBehavious<T>()
    {
        object v = InputClick();
        return (T)v;
    }
    public bool InputClick()
    {
        if (Input.GetMouseButtonDown(0))
        {
            oldtime = Time.time;
            oldpos = Input.mousePosition;
            newclick = true;
        }
        // About five frames after the press (scaled by the current frame's deltaTime), the pending
        // press resolves once and is cleared. It returns true only if the pointer moved at most 2
        // pixels.
        if (newclick && Time.time - oldtime > 5 * Time.deltaTime)
        {
            newclick = false; 
            if (Vector3.Distance(Input.mousePosition, oldpos) > 2)
            {
                return false;
            }
            return true;
        }
        return false;
    }
}

/// <summary>
/// 拖动行为
/// </summary>
public class InputDragBehavice : InputBehavice
{
    private bool newclick;
    private float oldtime;
    private Vector3 oldpos;
    public override T ExecuteBehavious<T>()
    {
       object v = InputDrag();      
        return (T)v;
    }
    public bool InputDrag()
    {
        if (Input.GetMouseButtonDown(0))
        { 
            oldtime = Time.time;
            oldpos = Input.mousePosition;
            newclick = true;
        }
        // Resolves about four frames after the press and returns true only when the pointer stayed
        // within 5 pixels.
        if (newclick && Time.time - oldtime > 4 * Time.deltaTime)
        {
            if (Vector3.Distance(Input.mousePosition, oldpos) < 5)
            {
                newclick = false;
                return true;
            }
            newclick = false; 
            return false;
        }
        return false;
    }
}
