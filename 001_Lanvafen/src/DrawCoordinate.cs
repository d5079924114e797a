/*
 * Lets the user rotate the uploaded model by dragging one of three arrow handles, and draws a ring
 * in each axis plane around the model's bounds with GL lines. Start measures the model's combined
 * bounds, sizes the rings and places the arrows on them at radius max/2. Update raycasts on
 * mouse-down to pick an arrow, turns each frame's mouse movement into a world-space rotation of
 * the model while moving that arrow along its ring, and on mouse-up snaps the accumulated rotation
 * to a multiple of 90 degrees. The angle field carries the drag total from the drag branch to the
 * snapping step, and the angledegree fields hold each arrow's place on its ring. Every instance
 * registers in the static Instances list so StopDraw can destroy them all.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

public class DrawCoordinate : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances: Awake adds each one, StopDraw destroys every entry and empties the
    /// list.
    /// </summary>
    public static List<Component> Instances = new List<Component>();

    /// <summary>
    /// Ring points in the YZ, XZ and XY planes respectively, radius max/2 around the bounds centre;
    /// index 0 is left at its default and skipped when drawn.
    /// </summary>
    private Vector3[] V3X;
    private Vector3[] V3Y;
    private Vector3[] V3Z;

    //create line material ,can use custom shader
    public Material lineMaterial;

    //设置坐标轴Axistion
    public enum Axistion { None, X, Y, Z };   

    /// <summary>
    /// Dividing by 255 turns the 0–255 channel values into Unity's 0–1 range.
    /// </summary>
    public Color linecolor = new Color(255f, 60f, 10f, 255f) / 255f;
    /// <summary>
    /// Both are overwritten by InitBound in Start before the rings or arrows use them.
    /// </summary>
    private Vector3 center = new Vector3(10, 10, 10),

    size = new Vector3(5, 10, 5);
    /// <summary>
    /// Drawing in OnRenderObject and DrawLine happens only while this is 1, its starting value.
    /// </summary>
    private int linewidth = 1;

    /// <summary>
    /// Bounds measured once in Init; the arrows orbit its centre, and Update compares the live
    /// bounds against it.
    /// </summary>
    private Bounds oldBounds;
    private GameObject Click;
    private Material clickMat;
    private GameObject model;
    private GameObject AttachmentTx;

    //角度  
    private float angle;
    /// <summary>
    /// Color of the picked arrow and of its ring during a drag; onSelectedColor is the resting
    /// color restored on mouse-up.
    /// </summary>
    private Color selectedColor = new Color32(255, 60, 10, 255);
    private Color colorX;
    private Color colorY;
    private Color colorZ;
    private Color onSelectedColor = new Color32(14, 153, 210, 255);
    private GameObject upsideDownBtn;
    private GameObject leftAndRightBtn;
    /// <summary>
    /// Largest face diagonal of the bounds, set once by InitBound; half of it is the radius of the
    /// rings and of the arrows' orbit.
    /// </summary>
    private float max;
    /// <summary>
    /// Which arrow the current drag belongs to; None makes the drag branch in Update do nothing.
    /// </summary>
    private Axistion axis;
    //点击位置
    private Vector2 position;
    //偏移值
    private Vector2 deltaPosition;
    private Vector3 oldRotation;



    private GameObject clickObj;
    private GameObject oldClickObj;

    //客户端实时x、y、z轴的角度值
    private float angledegreeX = 90;
    /// <summary>
    /// Starting values 90, 90 and 270 put the X, Y and Z arrows at the same spots SetArrowObj gives
    /// them, as the SetAngle methods show.
    /// </summary>
    public float angledegreeY = 90;
    public float angledegreeZ = 270;
    //移动时的系数
    public float coefficient = 10;
    /// <summary>
    /// Euler offset added to the X arrow after it is turned to face the centre.
    /// </summary>
    private Vector3 angleXVect3 = new Vector3(0, 270, 90);

    //销毁操作
    internal static void StopDraw() {
        foreach (Component c in Instances) Destroy(c);
        Instances.Clear();
    }

    public void Awake() {
       

        // Built in Awake so the material exists before the first OnRenderObject.
        CreateLineMaterial();

        //Instances加入此脚本对象
        Instances.Add(this);
        // This cached model is what drags and snaps rotate; Update reads bounds from the manager's
        // model directly each frame.
        model = UploadModelManager.Instance.model;
    }

    private void OnEnable() {
    }

    private void Update() {
        //当打开2D绘图窗口时，bounds值会恒定的增加上
        Bounds modelBounds = CombineMeshes.GetBounds(UploadModelManager.Instance.model);
        // When the live bounds differ from those captured in Init, only the positive marker moves;
        // rings and arrows keep their Init placement.
        if (!oldBounds.Equals(modelBounds))
        {
            SetPositive(modelBounds);
        }

        //getmousedown会先执行此代码
        if (Input.GetMouseButtonDown(0))
        {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            // Only colliders on the Goods layer within 100 units are tested; a miss leaves axis
            // and position as they were.
            if (Physics.Raycast(ray, out hitInfo, 100, 1<<LayerMask.NameToLayer("Goods")))
            {
                //判断点击的是否是坐标轴的external箭头
                #region 坐标轴的external箭头 回调处理点击事件
                //判断点击的是否是X坐标轴的external箭头  
                if (hitInfo.collider.name.Equals("ArrowObjX"))
                {
                    // Picking an arrow turns camera control off, tints the arrow and tints the
                    // ring it travels on.
                    axis = Axistion.X;
                    DisableCamera();
                    SetMatEffect(hitInfo.collider.gameObject);
                    colorX = selectedColor;
                }
                //判断点击的是否是Y坐标轴的external箭头  
                else if (hitInfo.collider.name.Equals("ArrowObjY"))
                {
                    axis = Axistion.Y;
                    DisableCamera();
                    SetMatEffect(hitInfo.collider.gameObject);
                    colorY = selectedColor;
                }
                //判断点击的是否是Z坐标轴的external箭头  
                else if (hitInfo.collider.name.Equals("ArrowObjZ"))
                {
                    axis = Axistion.Z;
                    DisableCamera();
                    SetMatEffect(hitInfo.collider.gameObject);
                    colorZ = selectedColor;
                }
                //否则都为None
                else
                {
                    // Any other Goods hit cancels arrow mode and gives control back to the camera.
                    axis = Axistion.None;
                    EnableCamera();
                }
                #endregion

                //获取点击位置  
                position = Input.mousePosition;
            }

        }
        //手指离开屏幕后
        if (Input.GetMouseButtonUp(0))
        {
            // Snapping must run before axis is reset, because StrongEulerAngles picks the rotation
            // axis from it.
            StrongEulerAngles();
            axis = Axistion.None;
            EnableCamera();
            OnSetMatEffect();
            InitColor();
        }
        #region 拖拽物体
        if (Input.GetMouseButton(0))
        {
            if (axis == Axistion.None)
                return;
            // Delta is measured against the previous frame's position; an unmoved mouse rotates
            // nothing this frame.
            Vector2 vector2 = Input.mousePosition;
            if (position != vector2)
            {
                deltaPosition = vector2 - position;
                position = vector2;
            }
            else
            {
                deltaPosition = new Vector2(0, 0);
                return;
            }

            // Whichever screen component moved more wins, sign kept: a delta of (8, -3) gives 8,
            // and with coefficient 10 a deltaAngle of 80.
            float dragOffset = deltaPosition.y;
            if (Mathf.Abs(deltaPosition.y) < Mathf.Abs(deltaPosition.x))
            {
                dragOffset = deltaPosition.x;
            }
            float deltaAngle = dragOffset * coefficient;
            #region 根据不同坐标轴修改坐标
            switch (axis)
            {
                case Axistion.X:
                    // SetArrowObj scales by Time.deltaTime * 2, so at 0.016 s per frame the 80
                    // becomes about 2.56 degrees.
                    SetArrowObjX(deltaAngle);
                    break;
                case Axistion.Y:
                    SetArrowObjY(deltaAngle);
                    break;
                case Axistion.Z:
                    SetArrowObjZ(deltaAngle);
                    break;
                case Axistion.None:
                    break;
                default:
                    break;
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Distance in the XY plane only; z is ignored, so (0,0,5) and (3,4,9) give 5.
    /// </summary>
    private double GetLength(Vector3 spotX, Vector3 spotY)
    {
        double length = 0;
        float x2 = spotX.x - spotY.x;
        float y2 = spotX.y - spotY.y;
        length = System.Math.Sqrt((x2 * x2) + (y2 * y2));
        return length;
    }

    /// <summary>
    /// Runs on mouse-up: with no accumulated rotation it does nothing, otherwise it snaps model and
    /// arrow and clears angle.
    /// </summary>
    private void StrongEulerAngles()
    {
        if (angle.Equals(0))
            return;

        switch (axis)
        {
            case Axistion.X:
                // Each axis passes the opposite of the direction its drag turns about (-up, left,
                // -forward), so SetAngle rotating by +direction undoes drag and by -direction
                // continues it.
                angledegreeX = SetAngle(Vector3.up, angledegreeX);
                SetAngleX();
                break;
            case Axistion.Y:
                angledegreeY = SetAngle(Vector3.right, angledegreeY);
                SetAngleY();
                break;
            case Axistion.Z:
                angledegreeZ = SetAngle(Vector3.forward, angledegreeZ);
                SetAngleZ();
                break;
            default:
                break;
        }

        //当鼠标抬起时角度值变为0
        angle = 0;
    }

    /// <summary>
    /// The local named sinb holds the cosine and cosb the sine, so 90 degrees gives offset (0,
    /// max/2, 0) on the YZ ring, the start spot from SetArrowObj; the arrow then faces the centre
    /// and tips -90 about x.
    /// </summary>
    private void SetAngleY()
    {
        float a = (Mathf.PI / 180) * angledegreeY;//将角度转换成弧度
        float b = a;
        float sinb = Mathf.Cos(b);
        float cosb = Mathf.Sin(b);
        EditModelManager.instance.arrowObjY.transform.position = new Vector3(0, max / 2 * cosb, max / 2 * sinb) + oldBounds.center;
        EditModelManager.instance.arrowObjY.transform.LookAt(oldBounds.center);
        EditModelManager.instance.arrowObjY.transform.eulerAngles += new Vector3(-90, 0, 0);
    }

    /// <summary>
    /// Same swap as SetAngleY on the XY ring: 270 degrees gives (-max/2, 0, 0); after the fixed
    /// offset, a yaw within 0.1 of 0, 180 or 360 gets an extra 90.
    /// </summary>
    private void SetAngleZ()
    {
        float a = (Mathf.PI / 180) * angledegreeZ;//将角度转换成弧度
        float b = a;
        float sinb = Mathf.Cos(b);
        float cosb = Mathf.Sin(b);
        EditModelManager.instance.arrowObjZ.transform.position = new Vector3(max / 2 * cosb, max / 2 * sinb, 0) + oldBounds.center;
        EditModelManager.instance.arrowObjZ.transform.LookAt(oldBounds.center);
        EditModelManager.instance.arrowObjZ.transform.eulerAngles += new Vector3(90, 0, 180);
        float temp = Mathf.Abs(EditModelManager.instance.arrowObjZ.transform.eulerAngles.y);
        if (Mathf.Abs(temp - 180) < 0.1f || Mathf.Abs(temp) < 0.1f || Mathf.Abs(temp - 360) < 0.1f)
        {
            EditModelManager.instance.arrowObjZ.transform.eulerAngles += new Vector3(0, 90, 0);
        }
    }

    private float SetAngle(Vector3 direction, float angledegree)
    {
        // C# % keeps the dividend's sign, so a negative drag total gives a negative remainder.
        float remainder = angle % 90;
        float tempAngledegree = 0;
        if (remainder > 45)
        {

            // Example angle 70: remainder 70, the model turns 20 more the same way and angledegree
            // gains 20, ending 90 from where the drag began.
            model.transform.Rotate(-direction * (90 - remainder), Space.World);
            angledegree += (90 - remainder);
        }
        else if (remainder < 0 && remainder > -45)
        {
            // Example angle -30: rotating by -30 about direction cancels the drag, and angledegree
            // loses the -30 it gained.
            model.transform.Rotate(direction * (remainder), Space.World);
            angledegree -= (remainder);
        }
        else if (remainder > 0 && remainder < 45)
        {
            // Example angle 130: remainder 40 is rolled back, leaving a net 90.
            model.transform.Rotate(direction * (remainder), Space.World);
            angledegree -= (remainder);
        }
        else
        {
            // Example angle -60: 90 + (-60) = 30 more the same way as the drag, and angledegree
            // ends 90 below its start.
            model.transform.Rotate(direction * (90 + remainder), Space.World);
            angledegree -= (90 + remainder);
        }
        tempAngledegree = angledegree;
        return tempAngledegree;
    }

    /// <summary>
    /// On the XZ ring 90 degrees gives (0, 0, max/2), matching SetArrowObj's X position.
    /// </summary>
    private void SetAngleX()
    {
        float a = (Mathf.PI / 180) * angledegreeX;//将角度转换成弧度
        float b = a;
        float cosb = Mathf.Cos(b);
        float sinb = Mathf.Sin(b);
        EditModelManager.instance.arrowObjX.transform.position = new Vector3(max / 2 * cosb, 0, max / 2 * sinb) + oldBounds.center;
        EditModelManager.instance.arrowObjX.transform.LookAt(oldBounds.center);
        EditModelManager.instance.arrowObjX.transform.eulerAngles += angleXVect3;
    }

    /// <summary>
    /// Restores the last picked arrow to the resting color.
    /// </summary>
    private void OnSetMatEffect()
    {
        if (oldClickObj == null)
            return;
        Material mat = oldClickObj.GetComponent<MeshRenderer>().material;
        mat.SetColor("_Color", onSelectedColor);
    }

    /// <summary>
    /// Remembers the arrow for OnSetMatEffect; renderer.material returns that renderer's own
    /// instance, so only this arrow is recolored.
    /// </summary>
    private void SetMatEffect(GameObject obj)
    {
        oldClickObj = obj;
        Material mat = obj.GetComponent<MeshRenderer>().material;
        mat.SetColor("_Color", selectedColor);
    }

    /// <summary>
    /// Each frame the model turns about world -up by dragOffset * deltaTime * 2, and the same
    /// amount is added to angle and angledegreeX so the arrow keeps pace; Y and Z follow the same
    /// pattern.
    /// </summary>
    private void SetArrowObjX(float dragOffset)
    {
        model.transform.Rotate(-Vector3.up * dragOffset * Time.deltaTime * 2,Space.World);
        angle += dragOffset * Time.deltaTime * 2;
        angledegreeX += dragOffset * Time.deltaTime * 2;

        SetAngleX();
    }

    private void SetArrowObjY(float dragOffset)
    {
        model.transform.Rotate(Vector3.left * dragOffset * Time.deltaTime * 2,Space.World);
        angle += dragOffset * Time.deltaTime * 2;
        angledegreeY += dragOffset * Time.deltaTime * 2;

        SetAngleY();
    }

    private void SetArrowObjZ(float dragOffset)
    {
        model.transform.Rotate(-Vector3.forward * dragOffset * Time.deltaTime * 2,Space.World);
        angle += dragOffset * Time.deltaTime * 2;
        angledegreeZ += dragOffset * Time.deltaTime * 2;

        SetAngleZ();

    }

    /// <summary>
    /// Camera control is off from an arrow pick until mouse-up or a click on another Goods object.
    /// </summary>
    private void DisableCamera()
    {
        CameraControl.Instance.EnableBehaviour = false;
    }

    private void EnableCamera()
    {
        CameraControl.Instance.EnableBehaviour = true;
    }

    /// <summary>
    /// Resets all three ring colors to the resting color.
    /// </summary>
    private void InitColor()
    {
        colorX = onSelectedColor;
        colorY = onSelectedColor;
        colorZ = onSelectedColor;
    }

    /// <summary>
    /// Reads size set by InitBound, so that must run first as Init does. Size (3, 4, 12) gives
    /// diagonals about 12.65, 12.37 and 5, so max is 12.65 and the arrows sit 6.3 units along +z,
    /// +y and -x.
    /// </summary>
    private void SetArrowObj(Bounds bounds)
    {

        float max = 0;//自适应长度
        float YZlength = Mathf.Sqrt(size.z * size.z + size.y * size.y);
        float XZlength = Mathf.Sqrt(size.x * size.x + size.z * size.z);
        float XYlength = Mathf.Sqrt(size.x * size.x + size.y * size.y);

        max = YZlength;
        if (YZlength < XZlength)
        {
            max = XZlength;
            if (XZlength < XYlength)
            {
                max = XYlength;
            }
        }
        else
        {
            if (YZlength < XYlength)
            {
                max = XYlength;
            }
        }


        EditModelManager.instance.arrowObjX.transform.localPosition = new Vector3(0, 0, max / 2) + bounds.center;
        EditModelManager.instance.arrowObjY.transform.localPosition = new Vector3(0, max / 2, 0) + bounds.center;
        EditModelManager.instance.arrowObjZ.transform.localPosition = new Vector3(-max / 2, 0, 0) + bounds.center;
    }

    public void Start()
    {
        InitColor();

        Init();
    }

    /// <summary>
    /// Order matters: InitBound fills center, size and max that SetArrowObj and the rings depend
    /// on.
    /// </summary>
    private void Init() {
        oldBounds = CombineMeshes.GetBounds(UploadModelManager.Instance.model);
        InitBound(oldBounds);
        SetArrowObj(oldBounds);
        SetPositive(oldBounds);
    }

    /// <summary>
    /// 重写OnRenderObject
    /// </summary>
    public void OnRenderObject()
    {
        // Each ring takes the color of the arrow that travels on it: V3X (YZ plane) carries the Y
        // arrow and V3Y (XZ plane) the X arrow.
        lineMaterial.SetPass(0);
        GL.PushMatrix();
        if (linewidth == 1)
        {
            GoDrawBox(colorY,V3X);
            GoDrawBox(colorX, V3Y);
            GoDrawBox(colorZ, V3Z);
        }
        GL.PopMatrix();
    }

    /// <summary>
    /// 设置边框的属性
    /// </summary>
    /// <param name="bound"></param>
    public void InitBound(Bounds bound)
    {
        center = bound.center;
        size = bound.size;

        // max is computed only while zero, so later calls just re-centre the rings with the first
        // radius.
        if (max==0)
        {
            float YZlength = Mathf.Sqrt(size.z * size.z + size.y * size.y);
            float XZlength = Mathf.Sqrt(size.x * size.x + size.z * size.z);
            float XYlength = Mathf.Sqrt(size.x * size.x + size.y * size.y);

            // The nested comparisons leave the largest of the three diagonals.
            max = YZlength;
            if (YZlength < XZlength)
            {
                max = XZlength;
                if (XZlength < XYlength)
                {
                    max = XYlength;
                }
            }
            else
            {
                if (YZlength < XYlength)
                {
                    max = XYlength;
                }
            }
        }

        GetVectorYs(max);
        GetVectorXs(max);
        GetVectorZs(max);
    }

    /// <summary>
    /// 画线操作
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    public void DrawLine(Vector3 v1, Vector3 v2)
    {
        lineMaterial.SetPass(0);
        GL.PushMatrix();
        if (linewidth == 1)
        {
            GL.Begin(GL.LINES);
            GL.Color(linecolor);
            GL.Vertex(v1);
            GL.Vertex(v2);
            GL.End();
        }
        GL.PopMatrix();
    }

    private void SetPositive(Bounds bounds) {
        // Example: IntSize 1, centre at origin, depth 10 gives (0, 20, 105).
        UploadModelManager.Instance.positiveObj.transform.position = bounds.center + new Vector3(0, 20, 100) * UploadModelManager.Instance.IntSize + new Vector3(0, 0, bounds.size.z / 2);
    }

    /// <summary>
    /// 调用绘图代码绘画图像
    /// </summary>
    /// <param name="color">图像的颜色</param>
    /// <param name="Vcets">绘图的点组合</param>
    private void GoDrawBox(Color color,Vector3[] Vcets)
    {
        // GL.LINES consumes vertices in pairs, one segment per pair.
        GL.Begin(GL.LINES);
        GL.Color(color);
        SetCircle(Vcets);
        GL.End();
    }

    /// <summary>
    /// Pairs each point with the next from index 1 and the last back to index 1, closing the loop;
    /// a 100-slot array yields 99 segments.
    /// </summary>
    private void SetCircle(Vector3[] vect)
    {
        for (int i = 1; i < vect.Length; ++i)
        {
            GL.Vertex(vect[i]);
            if (i.Equals(vect.Length-1))
            {
                GL.Vertex(vect[1]);
            }
            else
            {
                GL.Vertex(vect[i + 1]);
            }
        }
    }

    /// <summary>
    /// Starts at 2π and steps back by 2π/100 for i = 1..99, so the points cover 98 steps and
    /// SetCircle's closing segment spans the rest; points only holds the centre.
    /// </summary>
    private void GetVectorYs(float max)
    {
        //点的个数为100个
        V3Y = new Vector3[100];
        int pointLength = 101;
        Vector3[] points = new Vector3[pointLength];
        //center赋值
        points[0] = center;

        float angle = 360f;/* a为起始角度*/
        float angleA = (Mathf.PI / 180) * angle;//将角度转换成弧度
        float radian = angleA;//弧度
        float radianIncrease = angleA / 100;
        for (int i = 1; i < V3Y.Length; i++)
        {
            float cosb = Mathf.Cos(radian);
            float sinb = Mathf.Sin(radian);
            V3Y[i] = new Vector3(max / 2 * cosb, 0, max / 2 * sinb) + points[0];
            radian = radian - radianIncrease;
        }
    }

    /// <summary>
    /// Same sweep in the YZ plane.
    /// </summary>
    private void GetVectorXs(float max)
    {
        //点的个数为100个
        V3X = new Vector3[100];
        int pointLength = 101;
        Vector3[] points = new Vector3[pointLength];
        //center赋值
        points[0] = center;

        float angle = 360;/* a为起始角度*/
        float angleA = (Mathf.PI / 180) * angle;//将角度转换成弧度
        float radian = angleA;//弧度
        float radianIncrease = angleA / 100;
        for (int i = 1; i < V3X.Length; i++)
        {
            float cosb = Mathf.Cos(radian);
            float sinb = Mathf.Sin(radian);
            V3X[i] = new Vector3(0, max / 2 * cosb, max / 2 * sinb) + points[0];
            radian = radian - radianIncrease;
        }
    }

    /// <summary>
    /// Same sweep in the XY plane.
    /// </summary>
    private void GetVectorZs(float max)
    {
        //点的个数为100个
        V3Z = new Vector3[100];
        int pointLength = 101;
        Vector3[] points = new Vector3[pointLength];
        //center赋值
        points[0] = center;

        float angle = 360f;/* a为起始角度*/
        float angleA = (Mathf.PI / 180) * angle;//将角度转换成弧度
        float radian = angleA;//弧度
        float radianIncrease = angleA / 100;
        for (int i = 1; i < V3Z.Length; i++)
        {
            float cosb = Mathf.Cos(radian);
            float sinb = Mathf.Sin(radian);
            V3Z[i] = new Vector3(max / 2 * cosb, max / 2 * sinb, 0) + points[0];
            radian = radian - radianIncrease;
        }
    }

    /// <summary>
    /// 创建主角的绘图材质线
    /// </summary>
    private void CreateLineMaterial()
    {
        // Only when none is assigned; HideAndDontSave keeps the material out of the hierarchy,
        // scene saves and scene unloads.
        if (!lineMaterial)
        {
            lineMaterial = new Material(Shader.Find("Custom/Lines/Colored Blended"));
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }
}
