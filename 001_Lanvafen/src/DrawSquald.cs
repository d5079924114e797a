/*
 * Draws a filled wedge, or an arc band, as a UI mesh. The wedge spreads symmetrically above and
 * below the pivot's horizontal axis. Its width depends on FillAmount, which marks the vertices
 * dirty so the mesh is rebuilt. OnPopulateMesh sets the radius and step count, then DrawSemiCircle
 * emits triangles for each half.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DrawSquald : MaskableGraphic
{
    //扇形的绘制（实现UGUI中Mesh绘制） 
    [SerializeField]
    private Texture m_Texture;//贴图

    [Range(0f, 1f)]
    [SerializeField]
    private float fillAmount;

    public bool fill = true;//填充 canvasRenderer.hasPopulatedMesh 

    public int thickness = 5;//厚度 = inner-outer;

    [Range(0f, 360f)]
    public int segments = 360;//细分 

    UIVertex[] uiVertices = new UIVertex[4];//用4个顶点构成，RawImage也是4个顶点构成 
    Vector2[] uvs = new Vector2[4];//是用4个UV构成 
    Vector2[] pos = new Vector2[4];//四个顶点坐标构成 
    /// <summary>
    /// The setter does not clamp. The Range attribute limits only Inspector edits.
    /// </summary>
    public float FillAmount { get { return fillAmount; } set { fillAmount = value;SetVerticesDirty(); } }//填充的比例（设置的时候自动的重绘制）对外获取的调用

    public override Texture mainTexture
    {
        get
        {
            // Falls back to the built-in white texture, so an untextured wedge shows in plain
            // color.
            return m_Texture == null ? s_WhiteTexture : m_Texture;
        }
    }

    public Texture texture
    {
        get
        {
            return m_Texture;
        }
        set
        {
            // Assigning the same texture skips the redraw.
            if (m_Texture == value)
                return;
            m_Texture = value;
            SetVerticesDirty();//设置文本网格的 “脏的” ，即会重绘
            SetMaterialDirty();//设置材质网格的 “脏的” ，即会重绘
        }
    }


    protected override void Start()//初始化四个顶点对外UV映射
    {
        // Corner UVs for the four quad vertices, reused for every segment.
        uvs[0] = new Vector2(0, 1);
        uvs[1] = new Vector2(1, 1);
        uvs[2] = new Vector2(1, 0);
        uvs[3] = new Vector2(0, 0);
    }


    protected override void OnPopulateMesh(VertexHelper vh)
    {
        // The radius is the distance from the left edge to the pivot. The band edge lies thickness
        // units further out.
        float outer = rectTransform.pivot.x * rectTransform.rect.width;
        float inner = rectTransform.pivot.x * rectTransform.rect.width + thickness;
        // Each step advances 80 / segments degrees. DrawSemiCircle halves the angle, so 360
        // segments move about 0.11 degrees per step.
        float degrees = 80f / segments;
        // The 0.3 floor keeps the wedge visible at zero fill. With segments 360 and fill 0.5, fa =
        // (int)(361 * 0.8) = 288. Each side then spans 287 * 0.111, about 31.9 degrees.
        int fa = (int)((segments + 1) * (fillAmount + 0.3f));//使得可视区域可以伸大到热游浏览相机的高度为height
        vh.Clear();
        float z = outer * Mathf.Cos(0 * Mathf.Deg2Rad);
        float x = outer * Mathf.Sin(0 * Mathf.Deg2Rad);
        // Both arcs start at angle 0 on the positive X axis.
        Vector2 ping = new Vector2(z, x);//存储当前生成的质点的以自瞄点为中心的位置的坐标
        z = inner * Mathf.Cos(0 * Mathf.Deg2Rad);
        x = inner * Mathf.Sin(0 * Mathf.Deg2Rad);
        Vector2 ping2 = new Vector2(z, x);//存储当前生成的质点的以自瞄点为中心的位置的坐标

        DrawSemiCircle(vh, fa, degrees, ping, ping2, outer, inner, -1);//绘制前方扇形   
        DrawSemiCircle(vh, fa, degrees, ping, ping2, outer, inner, 1);//绘制后方扇形   
    }

    void DrawSemiCircle(VertexHelper vh, int fa, float degrees, Vector2 prevX, Vector2 prevY, float outer, float inner, int k)
    {
        for (int i = 0; i < fa - 1; i++)//只是可视区间的大小内
        {
            // k = -1 sweeps below the axis and k = 1 above, mirroring the two halves.
            float rad = k * Mathf.Deg2Rad * ((i + 1) * degrees);
            float cosA = Mathf.Cos(rad / 2);
            float sinA = Mathf.Sin(rad / 2);
            pos[0] = prevX;//第一个点的坐标
            pos[1] = new Vector2(outer * cosA, outer * sinA);//第二个点的坐标
            // Fill mode fans each segment to the origin. Band mode joins outer and inner arc
            // points into a quad.
            if (fill)
            {
                //扇形绘制
                pos[2] = Vector2.zero;//自瞄点（原点）
                pos[3] = Vector2.zero;//UI是以左下角为原点的坐标系偏移
            }
            else
            {
                //圆环绘制
                pos[2] = new Vector2(inner * cosA, inner * sinA);
                pos[3] = prevY;
            }
            for (int j = 0; j < 4; j++)
            {
                //设置颜色颜色
                uiVertices[j].color = this.color;//color是MaskableGraphic类的颜色
                //设置顶点坐标
                uiVertices[j].position = pos[j];
                //设置UV坐标
                uiVertices[j].uv0 = uvs[j];
            }
            //当前要添加的三角形是从4个顶点构成数组uiVertices中取出三个点构成三角形
            int currentVertCount = vh.currentVertCount;
            vh.AddVert(uiVertices[0]);
            vh.AddVert(uiVertices[1]);
            vh.AddVert(uiVertices[2]);
            // One triangle per segment. The fourth vertex is added only in band mode, to close the
            // quad.
            vh.AddTriangle(currentVertCount, currentVertCount + 2, currentVertCount + 1);//添加三角形索引的连接 ABC UGUI的Mesh绘制是顺时针构成
            if (!fill)
            {
                vh.AddVert(uiVertices[3]);
                vh.AddTriangle(currentVertCount, currentVertCount + 3, currentVertCount + 2);//添加三角形索引的连接 ACD
            }
            // Carries the segment's end points forward, so neighboring segments share edges.
            prevX = pos[1];
            prevY = pos[2];
        }
    }
}
