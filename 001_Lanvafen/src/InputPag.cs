/*
 * A singleton facade over Unity's legacy Input for mouse buttons, axes, the scroll wheel and the
 * pointer position. Most methods pass straight through. InputHold and InputDoubleClick keep state
 * in instance fields, so each must be polled every frame or it misses the press and release
 * events. MoveOffset measures how the distance between two points changes, as in a pinch.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputPag
{
    private bool newclick = true;
    private Vector2 oldpos1;
    private Vector2 oldpos2;
    private Vector2 newpos1;
    private Vector2 newpos2;
    private float oldtime;
    private float holdtiem;
    private bool hold;
    private float olddistance;
    public static readonly InputPag Instance = new InputPag();
    private InputPag()
    {

    }

    //是否拖动
    public bool InputMove(int button)
    {
        return Input.GetMouseButton(button);
    }
    //是否停留
    public bool InputStation(int button)
    {
        return Input.GetMouseButton(button);
    }
    //是否长按
    public bool InputHold(int button)
    {
        // hold is set on a press and cleared on release. While the button is held, true is
        // returned starting 0.18 s after the press.
        if (Input.GetMouseButtonDown(button))
        {
            if (!hold)
            {
                hold = true;
            }
            holdtiem = Time.time;
        }
        if (hold)
        {
            if (Input.GetMouseButton(button) && Time.time - holdtiem > 0.18f)
            {
                return true;
            }
            if (Input.GetMouseButtonUp(button))
            {
                hold = false;
                holdtiem = 0;
            }
        }
        return false;
    }

    //是否单击
    public bool InputClick(int button)
    {
        return Input.GetMouseButtonDown(button);
    }

    //是否双击
    public bool InputDoubleClick()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A press more than 0.2 s after the last recorded release starts a new sequence
            // instead of completing one.
            if (!newclick && Time.time - oldtime > 0.2f)
            {
                newclick = true;
            }
            if (newclick)
            {
                newclick = false;
            }
            else
            {
                newclick = true;
                // Measured from the first click's release. Released at 1.00 and pressed again at
                // 1.10 gives 0.10 < 0.15, which is a double click. A gap between 0.15 and 0.2 s
                // reports nothing and waits for a new first click.
                if (Time.time - oldtime < 0.15f)
                {
                    return true;
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (!newclick)
            {
                oldtime = Time.time;
            }
        }
        return false;
    }
    //是否抬起
    public bool InputClickUp(int button)
    {
        return Input.GetMouseButtonUp(button);
    }
    //获取轴(键盘WSAD控制)
    public float InputGetAxis(string axis)
    {
        return Input.GetAxis(axis);
    }
    //获取鼠标滚轮偏移
    public float InputOffset()
    {
        return Input.GetAxis("Mouse ScrollWheel");
    }
    //获取当前单触点位置
    public Vector2 InputPosition()
    {
        return Input.mousePosition;
    }
    //获取两个触点位置的偏移量
    float MoveOffset(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        float oldDistance = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float newDistance = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        // For example, points 3 apart that move to 5 apart give 2.
        return newDistance - oldDistance;//>0为放大，<0为缩小
    }
}
