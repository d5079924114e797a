/*
 * Draws one dimension line for a wall: a horizontal bar, two end ticks and a text label, all on
 * this object and its children "left", "right" and "length". Callers give a midpoint, an angle and
 * a ChiCunType. UpdateInfo and UpdateInfo2 measure the distance from the midpoint to each end. The
 * private overloads then place the ticks and bar, rotate the object and write the measured length.
 * UpdateInfo follows LineDraw's state and also has a typing mode. UpdateInfo2 follows AreaDraw's
 * state. Passing GlobalValue.initVec2 as the midpoint hides the line.
 */
using UnityEngine;

/// <summary>
/// 尺寸管理器:
/// 一条墙只有一个尺寸管理器组件
/// </summary>
public class ChiCunController : MonoBehaviour
{
    /// <summary>
    /// lineLength is the full span (left + right). midVertex and angle keep the last placement, and
    /// the label position is derived from them.
    /// </summary>
    float lineLength;
    Vector2 midVertex;
    float angle;

    Transform leftObj;
    Transform rightObj;
    Transform lengthObj;

    Transform m_Transform;
    TextMesh textMesh;

    /// <summary>
    /// Label displacement perpendicular to the line, recomputed on every update.
    /// </summary>
    Vector2 offset;

    public ChiCunType chicunType;

    /// <summary>
    /// 尺寸线记录的墙数组
    /// </summary>
    public Vector3[] wallVertArray;

    /// <summary>
    /// The children "left", "right" and "length" and a TextMesh on this same object must exist,
    /// because every update writes to them without a null check.
    /// </summary>
    void Awake()
    {
        m_Transform = transform;
        leftObj = m_Transform.Find("left");
        rightObj = m_Transform.Find("right");
        lengthObj = m_Transform.Find("length");
        textMesh = m_Transform.GetComponent<TextMesh>();
    }

    void Start()
    {
        // GlobalValue.initVec2 hits the hide branch, so the line starts parked at local (-1000,
        // -1000) until a real midpoint arrives.
        UpdateInfo(0, GlobalValue.initVec2, 0, ChiCunType.Mid);
    }

    /// <summary>
    /// Picks which pair of wallVertArray points bounds the line: Mid uses 0 and 3, Inner uses 1 and
    /// 2, and any other type uses 4 and 5. The array therefore needs at least six entries. Only x
    /// and z are measured, after Helper.Vec3ToVec2.
    /// </summary>
    public void UpdateInfo(Vector2 midvert, float angle, ChiCunType type)
    {
        if (type == ChiCunType.Mid)
        {
            this.UpdateInfo(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[0]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[3]), midvert), midvert, angle);
        }
        else if (type == ChiCunType.Inner)
        {
            this.UpdateInfo(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[1]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[2]), midvert), midvert, angle);
        }
        else
        {
            this.UpdateInfo(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[4]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[5]), midvert), midvert, angle);
        }
    }

    /// <summary>
    /// Centres a known length on the midpoint by giving each side half of it.
    /// </summary>
    public void UpdateInfo(float length, Vector2 midVert, float angle, ChiCunType chicunType)
    {
        this.UpdateInfo(length * 0.5f, length * 0.5f, midVert, angle);
    }

    void UpdateInfo(float left, float right, Vector2 midVert, float angle)
    {
        // m_Transform is only set in Awake, so a call that arrives before Awake does nothing.
        if (!m_Transform)
        {
            return;
        }

        //查看尺寸管理器是否显示
        if (midVert == GlobalValue.initVec2)
        {
            SetPositionXZ(m_Transform, -1000, -1000);
            return;
        }

        // Example: left 2 and right 3 give lineLength 5. The bar is scaled to 5 and shifted by (3
        // - 2) * 0.5 = 0.5 toward the right end. The ticks land at -2 and +3.
        lineLength = left + right;
        midVertex = midVert;
        this.angle = angle;

        if (LineDraw.state == DrawState.drawrect || LineDraw.state == DrawState.drawline)
        {
            SetScaleX(lengthObj, lineLength);
            SetPositionX(lengthObj, (right - left) * 0.5f);

            SetPositionX(leftObj, -left);
            SetPositionX(rightObj, right);

            //理想墙绘制尺寸线处理  区别:不使用delta和squreroot
            SetRotationY(m_Transform, this.angle);
            textMesh.fontSize = 15;
        }
        else    //墙绘制处理
        {
            // Outside the rect and line drawing states, the bar scale and the tick positions are
            // multiplied by 5 in local units.
            SetScaleX(lengthObj, lineLength * 5);
            SetPositionX(lengthObj, (right - left) * 0.5f);

            SetPositionX(leftObj, -left * 5);
            SetPositionX(rightObj, right * 5);

            //墙绘制尺寸线处理 区别:不使用delta和squreroot
            SetRotationY(m_Transform, this.angle);
        }

        // Every state except drawline writes the length with its unit suffix. Drawline is input
        // mode: it sets the input colour and drops the unit.
        if (LineDraw.State != DrawState.drawline)
        {
            //写上尺寸
            textMesh.text = (lineLength * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format) + ConfigHelper.Unit.Unit;
            // (-sin, cos) is the line direction turned 90°. At angle 0 the offset is (0, 0.25), so
            // the label sits 0.25 toward +z at height 6.1.
            offset = new Vector2(-0.25f * Mathf.Sin(this.angle * Mathf.Deg2Rad), 0.25f * Mathf.Cos(this.angle * Mathf.Deg2Rad));
            m_Transform.position = new Vector3((midVertex + offset).x, 6.1f, (midVertex + offset).y);
        }
        else    //输入尺寸时
        {
            //输入尺寸线上色
            textMesh.color = GlobalValue.chicunColorInput;
            offset = new Vector2(-0.15f * Mathf.Sin(this.angle * Mathf.Deg2Rad), 0.15f * Mathf.Cos(this.angle * Mathf.Deg2Rad));
            m_Transform.position = new Vector3((midVertex + offset).x, 6.1f, (midVertex + offset).y);
            // A bar is appended while LineDraw.cursorTime is above 1. The counter is reset to 0
            // once it passes 2, so the bar shows and hides as the counter cycles.
            if (LineDraw.cursorTime - 1 > 0)
            {
                textMesh.text = (lineLength * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format) + "|";

                if (LineDraw.cursorTime > 2)
                {
                    LineDraw.cursorTime = 0;
                }
            }
            else
            {
                textMesh.text = (lineLength * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format);
            }
        }
    }

    /// <summary>
    /// 设置局部坐标X
    /// </summary>
    Vector3 SetPositionX(Transform t, float x)
    {
        t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
        return t.localPosition;
    }

    /// <summary>
    /// 设置局部坐标
    /// </summary>
    Vector3 SetPositionXZ(Transform t, float x, float z)
    {
        t.localPosition = new Vector3(x, t.localPosition.y, z);
        return t.localPosition;
    }

    /// <summary>
    /// 设置局部缩放X
    /// </summary>
    Vector3 SetScaleX(Transform t, float x)
    {
        t.localScale = new Vector3(x, t.localScale.y, t.localScale.z);
        return t.localScale;
    }

    /// <summary>
    /// 设置局部旋转
    /// </summary>
    void SetRotationY(Transform t, float y)
    {
        // The 90° about x lays the object flat. With -y about the vertical axis, local x runs
        // along (cos y, sin y) in the x–z plane, the same direction the label offset is built
        // from.
        t.localRotation = Quaternion.Euler(new Vector3(90, -y, 0));
    }

    /// <summary>
    /// Mid and Inner pick their own vertex pairs. Outer and LineSeg both fall to the pair 4 and 5.
    /// </summary>
    public enum ChiCunType
    {
        Inner = 0,
        Outer = 1,
        Mid = 2,
        LineSeg = 3,
    }

    public void UpdateInfo2(Vector2 midvert, float angle, ChiCunType type)
    {
        if (type == ChiCunType.Mid)
        {
            this.UpdateInfo2(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[0]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[3]), midvert), midvert, angle);
        }
        else if (type == ChiCunType.Inner)
        {
            this.UpdateInfo2(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[1]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[2]), midvert), midvert, angle);
        }
        else
        {
            this.UpdateInfo2(Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[4]), midvert), Vector2.Distance(Helper.Vec3ToVec2(wallVertArray[5]), midvert), midvert, angle);
        }
    }

    public void UpdateInfo2(float length, Vector2 midVert, float angle, ChiCunType chicunType)
    {
        this.UpdateInfo2(length * 0.5f, length * 0.5f, midVert, angle);
    }

    /// <summary>
    /// Same layout as UpdateInfo, but it follows AreaDraw.State, uses font size 13 and has no
    /// typing mode, so the unit suffix is always written.
    /// </summary>
    void UpdateInfo2(float left, float right, Vector2 midVert, float angle)
    {
        if (!m_Transform)
        {
            return;
        }

        //查看尺寸管理器是否显示
        if (midVert == GlobalValue.initVec2)
        {
            SetPositionXZ(m_Transform, -1000, -1000);
            return;
        }

        lineLength = left + right;
        midVertex = midVert;
        this.angle = angle;

        //理想墙绘制尺寸线
        if (AreaDraw.State == DrawAreaState.drawrect || AreaDraw.State == DrawAreaState.drawline)
        {
            SetScaleX(lengthObj, lineLength);
            SetPositionX(lengthObj, (right - left) * 0.5f);

            SetPositionX(leftObj, -left);
            SetPositionX(rightObj, right);

            //理想墙绘制尺寸线处理  区别:不使用delta和squreroot
            SetRotationY(m_Transform, this.angle);
            textMesh.fontSize = 13;
        }
        else    //墙绘制处理
        {
            SetScaleX(lengthObj, lineLength * 5);
            SetPositionX(lengthObj, (right - left) * 0.5f);

            SetPositionX(leftObj, -left * 5);
            SetPositionX(rightObj, right * 5);

            //墙绘制尺寸线处理 区别:不使用delta和squreroot
            SetRotationY(m_Transform, this.angle);
        }

        //写上尺寸
        textMesh.text = (lineLength * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format) + ConfigHelper.Unit.Unit;
        // The label sits 0.05 from the line, closer than the 0.25 used by UpdateInfo.
        offset = new Vector2(-0.05f * Mathf.Sin(this.angle * Mathf.Deg2Rad), 0.05f * Mathf.Cos(this.angle * Mathf.Deg2Rad));
        m_Transform.position = new Vector3((midVertex + offset).x, 6.1f, (midVertex + offset).y);
    }
}
