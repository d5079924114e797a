/*
 * Draws one world-space line segment in linecolor with Unity's immediate GL calls; the material
 * exists only from Awake to OnDestroy, so OnDrawLine works only between them.
 */
using UnityEngine;

/// <summary>
/// 用GL在世界坐标中画线段，颜色为linecolor；在渲染回调中调用OnDrawLine
/// </summary>
public class DrawLine : MonoBehaviour
{
    public Color linecolor = Color.white;

    private Material lineMaterial;

    protected virtual void Awake()
    {
        lineMaterial = new Material(Shader.Find("Custom/Lines/Colored Blended"));
        // HideAndDontSave keeps the runtime material out of the hierarchy and scene saves, and
        // Unity will not unload it by itself, so OnDestroy must destroy it.
        lineMaterial.hideFlags = HideFlags.HideAndDontSave;
    }

    public void OnDrawLine(Vector3 start, Vector3 end)
    {
        lineMaterial.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.LINES);
        GL.Color(linecolor);
        GL.Vertex(start);
        GL.Vertex(end);
        GL.End();
        GL.PopMatrix();
    }

    protected virtual void OnDestroy()
    {
        Destroy(lineMaterial);
    }
}
