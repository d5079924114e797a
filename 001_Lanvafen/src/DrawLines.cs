/*
 * Draws a polyline through a stored list of points with a LineRenderer on the same GameObject and
 * rewrites the line's positions every frame. Callers pass points through RectPoints or
 * RectPoints1. Each of these fills rects, sets lengthOfLineRenderer to the point count and starts
 * a coroutine that adds the LineRenderer one frame later; Update draws nothing until that renderer
 * exists. type 0 draws the points shifted by the shared static offset, and type 1 draws them as
 * given. When Main.CurState is ViewState.VTopView, the renderer and this component are both
 * destroyed.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
public class DrawLines : MonoBehaviour
{
    /// <summary>
    /// Shared by every DrawLines instance and added to each point only on the type 0 path
    /// (DrawRect), so changing it shifts all such lines at once.
    /// </summary>
    public static Vector3 offset;
    /// <summary>
    /// 0 selects DrawRect and 1 selects DrawXYZ; any other value leaves the renderer's positions as
    /// they were.
    /// </summary>
    public int type;
    [HideInInspector]public Color c1 = Color.red;
    [HideInInspector]public Color c2 = Color.red;
    /// <summary>
    /// Number of positions written each frame. RectPoints and RectPoints1 set it to rects.Count,
    /// and it must not exceed rects.Count because DrawRect and DrawXYZ index rects directly.
    /// </summary>
    [HideInInspector]public int lengthOfLineRenderer = 5;
    [HideInInspector]public List<Vector3> rects = new List<Vector3>();
    /// <summary>
    /// linewidth and linecolor are read only by Init1, on the RectPoints1 path; Init uses c1, c2
    /// and a fixed width of 0.01 instead.
    /// </summary>
    public float linewidth = 0.1f;
    public Color linecolor = Color.white;
    void Start()
    {

    }

    void Update()
    {
        // The renderer is added one frame after RectPoints or RectPoints1, so frames before that
        // skip drawing.
        if (gameObject.GetComponent<LineRenderer>())
        {
            if (type == 0)
            {
                DrawRect();
            }
            else if (type == 1)
            {
                DrawXYZ();
            }
        }
        // Removing both the renderer and this script means the line stays gone after leaving top
        // view until a new DrawLines is added and given points.
        if (Main.CurState == ViewState.VTopView && gameObject.GetComponent<LineRenderer>())
        {
            Destroy(gameObject.GetComponent<LineRenderer>());
            Destroy(this);
        }

    }
    /// <summary>
    /// Also removes the renderer when this component is destroyed by other means, so no stale line
    /// is left on the object.
    /// </summary>
    public void OnDestroy()
    {
        if (gameObject.GetComponent<LineRenderer>())
        {
            Destroy(gameObject.GetComponent<LineRenderer>());
        }
    }
    public void SetRect(Vector3[] _rect)
    {
        rects.Clear();
        for (int i = 0; i < _rect.Length; i++)
        {
            rects.Add(_rect[i]);
        }
    }
    IEnumerator Init()
    {
        // The renderer is added a frame after the points are set. The GetComponent check stops
        // repeated calls from adding a second renderer, so a later call keeps the first renderer's
        // material, colours and width.
        yield return null;
        if (!gameObject.GetComponent<LineRenderer>())
        {
            LineRenderer line = gameObject.AddComponent<LineRenderer>();
            // The material is loaded from Resources, and the line fades from c1 at its start to c2
            // at its end.
            line.material = (Material)Resources.Load("Materials/linerenderer");
            line.startColor = c1;
            line.endColor = c2;
            line.startWidth = 0.01f;
            line.endWidth = 0.01f;
        }
    }
    IEnumerator Init1()
    {
        yield return null;
        if (!gameObject.GetComponent<LineRenderer>())
        {
            LineRenderer line = gameObject.AddComponent<LineRenderer>();
            // Builds a new material on the Sprites/Default shader and tints it with linecolor.
            line.material = new Material(Shader.Find("Sprites/Default"));
            line.material.color = linecolor;
            line.startWidth = linewidth;
            line.endWidth = linewidth;
        }
    }
    void DrawRect()
    {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        // positionCount is reset every frame so that a changed point count takes effect on the
        // next draw.
        lineRenderer.positionCount = lengthOfLineRenderer;
        for (int i = 0; i < lengthOfLineRenderer; i++)
        {
            Vector3 pos = rects[i] + offset;
            lineRenderer.SetPosition(i, pos);
        }
    }
    /// <summary>
    /// Update does not call this method; it plots lengthOfLineRenderer points of a sine wave spaced
    /// 0.5 apart on x that scroll with Time.time.
    /// </summary>
    void DrawSin()
    {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        float t = Time.time;
        for (int i = 0; i < lengthOfLineRenderer; i++)
        {
            Vector3 pos = new Vector3(i * 0.5f, Mathf.Sin(i + t), 0.0f);
            lineRenderer.SetPosition(i, pos);
        }
    }
    void DrawXYZ()
    {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.positionCount = lengthOfLineRenderer;
        for (int i = 0; i < lengthOfLineRenderer; i++)
        {
            lineRenderer.SetPosition(i, rects[i]);
        }
    }
    /// <summary>
    /// Keeps the points exactly as given, as an open polyline with no closing segment.
    /// </summary>
    internal void RectPoints1(Vector3[] v3s)
    {
        SetRect(v3s);
        lengthOfLineRenderer = rects.Count;
        StartCoroutine(Init1());
    }

    /// <summary>
    /// Builds a closed outline: each vertex is followed by 199 points interpolated toward the next
    /// vertex, wrapping to the first. For example, 4 corners give 4 × 200 + 1 = 801 points.
    /// </summary>
    internal void RectPoints(Vector3[] v3s)
    {
        rects.Clear();
        for (int i = 0; i < v3s.Length; i++)
        {
            rects.Add(v3s[i]);
            Vector3 end = new Vector3();
            if (i == v3s.Length - 1) end = v3s[0];
            else end = v3s[i + 1];
            // (j + 1) × 0.005 runs from 0.005 to 0.995, so the next vertex itself is never
            // repeated; it is added by the next pass of the loop.
            for (int j = 0; j < 199; j++)
            {
                rects.Add(Vector3.Lerp(v3s[i], end, (j + 1) * 0.005f));
            }
        }
        // Appending the first vertex again closes the loop exactly. It also means v3s must contain
        // at least one point.
        rects.Add(v3s[0]);
        lengthOfLineRenderer = rects.Count;
        StartCoroutine(Init());
    }
}
