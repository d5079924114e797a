/*
 * Every 0.15 seconds while enabled, this checks the current plan's walls in pairs for parallel
 * walls whose bodies overlap, and stores both center lines of each such pair in L_v. OnPostRender
 * draws those points as GL line segments after the camera renders. OnGUI shows a red warning label
 * whenever the list is not empty. L_v is rebuilt from scratch on every check, and it is emptied
 * when there is no plan or the plan has no walls.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class DebugLine : MonoBehaviour
{
    Color c;
    //GL画图用
    public Material mat;
    /// <summary>
    /// Height at which the 2D wall lines are lifted into 3D points for drawing.
    /// </summary>
    float y = 3f;
    List<Vector3> L_v;//存储所有墙的点集，连线用

    GUIStyle style;//GUI字体设置   

    void Start()
    {
        mat = new Material(mat);//实例化，不然GL不出效果
        L_v = new List<Vector3>();       
        style = new GUIStyle();
        c = new Color32(0, 255, 160, 255);
        style.normal.textColor = Color.red;//字体颜色
    }

    private void OnEnable()
    {
        // The first check waits two seconds. OnEnable runs before Start, and the delay gives Start
        // time to create L_v before InvokeUpdate clears or fills it.
        InvokeRepeating("InvokeUpdate", 2f, 0.15f);//每0.15秒检测一次绘制
    }

    private void OnDisable()
    {
        CancelInvoke("InvokeUpdate");
    }

    void InvokeUpdate()
    {
        if (HousePlanHelper.PlanInfo != null && Singleton<WallManager>.Instance.walls.ContainsKey(HousePlanHelper.PlanInfo.Id))
        {
            CheckLineShow();
        }
        else
        {
            L_v.Clear();
        }
    }

   
    void OnGUI()
    {
        if (L_v.Count > 0)
        {
            GUI.Box(new Rect(462, 80, 120, 30), "有墙重叠", style);
        }
    }

    void OnPostRender()
    {
        if (!mat)
        {
            return;
        }
        GL.PushMatrix();//PushMatrix 和 PopMatrix 是为GUI功能服务，方便你绘制背景等用的
        mat.SetPass(0);
        GL.Begin(GL.LINES);//画线开始

        GL.Color(c);//gl线的颜色

        // GL.LINES joins consecutive vertices in pairs, and CheckLineShow adds four points per
        // overlapping pair, so each pair draws as two segments.
        for (int i = 0; i < L_v.Count; i++)
        {
            GL.Vertex(L_v[i]);
        }

        GL.End();//画线结束
        GL.PopMatrix();//PushMatrix 和 PopMatrix 是为GUI功能服务，方便你绘制背景等用的
    }

    void CheckLineShow()
    {
        L_v.Clear();
        List<WallController> wallControllers = new List<WallController>();
        // The plan's walls are copied into a list so they can be indexed; j starts at i + 1, so
        // each unordered pair is tested once.
        foreach (var item in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
        {
            wallControllers.Add(item.Value);
        }
        Line2D line1 = null;
        Line2D line2 = null;
        for (int i = 0; i < wallControllers.Count; i++)
        {
            line1 = new Line2D(wallControllers[i].StartData, wallControllers[i].EndData);
            float w1 = wallControllers[i].WallWidth * .5f;
            for (int j = i + 1; j < wallControllers.Count; j++)
            {
                line2 = new Line2D(wallControllers[j].StartData, wallControllers[j].EndData);

                float w2 = wallControllers[j].WallWidth * .5f;
                if (line1.IsParalell(line2))
                {
                    var distance = line1.ParalellDistance(line2);
                    // Center lines closer than 0.005 are skipped. The walls count only when they
                    // are nearer than the sum of their half-widths: two 0.24 walls give a limit of
                    // 0.24, so a gap of 0.1 passes.
                    if (distance > 0.005 && distance < w1 + w2)
                    {                        
                        Rectangle r1 = null;
                        Rectangle r2 = null;
                        Vector2 dir = line1.GetDirection();

                        // Unity's Vector2 equality allows a tiny float error. Only vertical walls
                        // pass width first; every other direction, diagonals included, passes
                        // length first.
                        if (dir == new Vector2(0, 1) || dir == new Vector2(0, -1))
                        {
                            r1 = new Rectangle(wallControllers[i].WallWidth, wallControllers[i].GetWallLength(), wallControllers[i].MidVert2);
                            r2 = new Rectangle(wallControllers[j].WallWidth, wallControllers[j].GetWallLength(), wallControllers[j].MidVert2);
                        }
                        else
                        {
                            r1 = new Rectangle(wallControllers[i].GetWallLength(), wallControllers[i].WallWidth, wallControllers[i].MidVert2);
                            r2 = new Rectangle(wallControllers[j].GetWallLength(), wallControllers[j].WallWidth, wallControllers[j].MidVert2);
                        }
                        if (r1.intersection(r2))
                        {
                            // Both center lines are stored at height y, and Vec2ToVec3 moves the
                            // 2D y into z.
                            Vector3 p1 = Helper.Vec2ToVec3(line1.A, y);
                            Vector3 p2 = Helper.Vec2ToVec3(line1.B, y);

                            Vector3 p3 = Helper.Vec2ToVec3(line2.A, y);
                            Vector3 p4 = Helper.Vec2ToVec3(line2.B, y);

                            L_v.Add(p1);
                            L_v.Add(p2);

                            L_v.Add(p3);
                            L_v.Add(p4);
                        }
                    }

                }
            }
        }
    }
    
}
