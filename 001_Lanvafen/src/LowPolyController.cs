/*
 * Builds and rebuilds the child meshes of a simple parametric shape held in a LowPoly model. The
 * constructor resets the model's position, creates one child GameObject per face with a count
 * chosen by Model.Type, and then fills every face mesh. UpdateFaceMesh picks one builder by type.
 * Each builder walks boundMesh in index order, clears each mesh, writes vertices, triangles and
 * UVs, and refits that face's BoxCollider. Several builders derive later faces from face 0's
 * finished mesh, so face 0 has to be built first. Cube and Pane read their corners from
 * Model.UpVertex, while the round shapes use fixed segment counts and radii.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LowPolyController
{
    /// <summary>
    /// Shape data: Type picks the face count and the builder, UpVertex gives the top corners for
    /// Cube and Pane, Parameter carries sizes for Pane and Cylinder, and Surface collects the face
    /// names.
    /// </summary>
    public LowPoly Model;
    /// <summary>
    /// Parent object that every face is attached under; it is put on the goods layer along with its
    /// faces.
    /// </summary>
    public GameObject Obj;
    /// <summary>
    /// Child face objects in creation order; entry i owns boundMesh[i].
    /// </summary>
    public List<GameObject> faces;//每个面
    /// <summary>
    /// Corners of Model.UpVertex dropped to y = 0; UpdateCube and UpdatePane rebuild it on each
    /// call.
    /// </summary>
    private List<Vector3> downVertex;//下面的顶点
    /// <summary>
    /// MeshFilter of each face, in the same order as faces; in the round builders, index 0 is the
    /// face whose finished mesh later faces copy from.
    /// </summary>
    private MeshFilter[] boundMesh;//盒子的网格 
    /// <summary>
    /// Scratch reference to the face mesh being written in the current builder loop; it carries
    /// nothing from one call to the next.
    /// </summary>
    private Mesh mesh;
    /// <summary>
    /// Takes poly and view as the model and parent object; the model's position is zeroed and its
    /// Surface list gains one name per face.
    /// </summary>
    public LowPolyController(LowPoly poly,GameObject view)
    {
        Model = poly;
        Obj = view;
        Obj.layer = GlobalValue.layerToGoods;

        Model.Position = Vector3.zero;

        // CreateFace must run first because it fills boundMesh, which every builder loops over.
        CreateFace();
        UpdateFaceMesh();
    }
    /// <summary>
    /// 创建面
    /// </summary>
    private void CreateFace()
    {
        faces = new List<GameObject>();
        int l = 0;
        // Face counts: Cone 2 (base, slope), Capsule 3 (top, side, bottom), Tube 3 (top, bottom,
        // side), Cylinder 4 (two caps, two walls), Cube 6, Band 8 (two caps, six walls), Pane 16.
        switch (Model.Type)
        {
            case LowPolyType.Cone:
                l = 2;
                break;
            case LowPolyType.Capsule:
            case LowPolyType.Tube:
                l = 3;
                break;
            case LowPolyType.Cylinder:
                l = 4;
                break;
            case LowPolyType.Cube:
                l = 6;
                break;
            case LowPolyType.Band:
                l = 8;
                break;
            case LowPolyType.Pane:
                l = 16;
                break;
            // Any other type, Triangular included, gets zero faces, so the builder loops that
            // follow do nothing for it.
            default:
                break;
        }
        boundMesh = new MeshFilter[l];
        for (int i = 0; i < l; i++)
        {
            // GUIDUtility.GUID supplies the face's object name, and that name is what
            // Model.Surface records.
            faces.Add(new GameObject(GUIDUtility.GUID, typeof(MeshFilter), typeof(MeshRenderer)));
            boundMesh[i] = faces[i].GetComponent<MeshFilter>();
            Model.Surface.Add(faces[i].name);
            faces[i].transform.parent = Obj.transform;
            faces[i].transform.localPosition = Vector3.zero;
            // All faces share the one material held by the LowPolyManager singleton.
            faces[i].GetComponent<MeshRenderer>().material = Singleton<LowPolyManager>.Instance.mat;
            faces[i].layer = GlobalValue.layerToGoods;
        }
    }
    /// <summary>
    /// 位置更新
    /// </summary>
    /// <param name="pos"></param>
    public void MoveUpdatePosition(Vector3 pos)
    {
        // Only X and Z follow pos; the stored Y is kept, and neither Obj nor any face transform is
        // moved here.
        Model.Position = new IVector3(pos.x, Model.Position.Y, pos.z);
    }
    /// <summary>
    /// 更新网格
    /// </summary>
    private void UpdateFaceMesh()
    {
        // Each branch rebuilds every face of one type; a type with no branch leaves the faces
        // untouched.
        if (Model.Type == LowPolyType.Cube)
        {
            UpdateCube();
        }
        else if (Model.Type == LowPolyType.Capsule)
        {
            UpdateCircle();
        }
        else if (Model.Type == LowPolyType.Band)
        {
            UpdatePolygon();
        }
        else if (Model.Type == LowPolyType.Cone)
        {
            UpdateCone();
        }
        else if (Model.Type == LowPolyType.Tube)
        {
            UpdatePlatform();
        }
        else if (Model.Type == LowPolyType.Pane)
        {
            UpdatePane();
        }
        else if (Model.Type == LowPolyType.Cylinder)
        {
            UpdatePipe();
        }
        else if (Model.Type == LowPolyType.Triangular)
        {
            UpdataBall();
        }
    }
    #region 各模型的更新顶点
    
    /// <summary>
    /// 长方体
    /// </summary>
    private void UpdateCube() 
    {
        // Bottom corners are the top corners flattened to y = 0, so the box stands on the local
        // ground plane; Model.UpVertex needs at least four entries.
        downVertex = new List<Vector3>();
        foreach (var item in Model.UpVertex)
        {
            downVertex.Add(new Vector3(item.X, 0, item.Z));
        }
        // Face 0 is the top, face 1 the bottom, and faces 2 to 5 the four walls.
        for (int i = 0, max = boundMesh.Length; i < max; i++)
        {
            mesh = boundMesh[i].mesh;
            mesh.Clear();
            if(i == 0)
            {
                mesh.vertices = new Vector3[] { Model.UpVertex[0], Model.UpVertex[1], Model.UpVertex[2], Model.UpVertex[3] };
                mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
            }
            else if(i == 1)
            {
                // The bottom uses the same four corners with the opposite winding, so its normals
                // point away from the top's.
                mesh.vertices = new[] { downVertex[0], downVertex[1], downVertex[2], downVertex[3] };
                mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            }
            else
            {
                // Wall i joins corner i - 2 to the next corner, and the modulo wraps the last wall
                // back to corner 0: i = 5 uses corners 3 and 0.
                mesh.vertices = new Vector3[] { Model.UpVertex[i-2], downVertex[i - 2], downVertex[(i - 1) % 4], Model.UpVertex[(i - 1) % 4] };
                mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
            }
            mesh.uv = MyMesh.PloygonUV(mesh.vertices);
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            UpdateCollider(boundMesh[i].transform);
        }
    }
    /// <summary>
    /// 圆柱体
    /// </summary>
    private void UpdateCircle() 
    {
        // Capsule: 50 segments of radius 0.5 around a centre at height 1, spanning x and z from
        // -0.5 to 0.5 and y from 0 to 1.
        int i = 50;
        float radius = 0.5f;//默认半径.5
        List<Vector3> d = new List<Vector3>();
        int length = i + 1;
        Vector3[] uppoints = new Vector3[length];
        uppoints[0] = new Vector3(0, 1, 0);//上顶点坐标;
        d.Add(uppoints[0]);
        // The ring starts at angle 2π and steps back by 2π/50. Point 1 is (0.5, 1, 0) and point 50
        // sits at angle 2π/50, so the ring never repeats its first point and the triangles close
        // the gap.
        float angle = Mathf.PI * 2;
        var detlaAngle = angle / i;
        for (int step = 1; step < length; step++)
        {
            float x = Mathf.Cos(angle);
            float z = Mathf.Sin(angle);
            uppoints[step] = new Vector3(radius * x, 0, radius * z) + uppoints[0];
            d.Add(uppoints[step]);
            angle -= detlaAngle;
        }
        for (int f = 0, max = boundMesh.Length; f < max; f++)
        {
            mesh = boundMesh[f].mesh;
            mesh.Clear();
            if (f == 0) //面部三角形
            {
                // 50 fan triangles (150 indices), each joining the centre at index 0 to two
                // neighbouring ring points.
                int triangle_count = (d.Count - 1) * 3;
                int[] triangles = new int[triangle_count];
                int s = 0, j = 1;
                for (; s <= triangle_count - 1; s += 3, j++)
                {
                    triangles[s] = 0;
                    triangles[s + 1] = j;
                    triangles[s + 2] = j + 1;
                }
                // The loop's last pass writes 0, 50, 51, one index past the ring; these three
                // entries replace it with 0, 50, 1 to close the fan.
                triangles[triangle_count - 3] = 0;
                triangles[triangle_count - 2] = d.Count - 1;
                triangles[triangle_count - 1] = 1;
                Vector2[] uvs = new Vector2[d.Count];
                for (int p = 0; p < d.Count; p++)
                {
                    // Maps x and z from -0.5..0.5 onto 0..1: the centre gets (0.5, 0.5) and ring
                    // point 1 gets (1, 0.5).
                    uvs[p] = new Vector2(d[p].x / radius / 2 + 0.5f, d[p].z / radius / 2 + 0.5f);
                }
                mesh.vertices = d.ToArray();
                mesh.triangles = triangles;
                mesh.uv = uvs;
            }
            else if (f == 1)//侧面三角形
            {
                int side_triangle_count = d.Count;
                // Side wall: for each of the 50 ring points, an even vertex at the top and the odd
                // vertex below it at y = 0, 100 vertices in all.
                uppoints = new Vector3[(side_triangle_count - 1) * 2];
                for (int g = 1; g < d.Count; g++)
                {
                    uppoints[2 * (g - 1)] = d[g];
                    uppoints[2 * (g - 1) + 1] = new Vector3(d[g].x, 0, d[g].z);
                }
                int cut8 = (side_triangle_count - 1) * 2;
                int[] side_triangles = new int[cut8 * 3];
                int n = 0;
                // Each pass adds the quad between pair t and pair t + 2 as two triangles; 49
                // passes fill indices 0 to 293.
                for (int t = 0; t < cut8 - 2; t += 2)
                {
                    side_triangles[n] = t;
                    side_triangles[n + 1] = t + 1;
                    side_triangles[n + 2] = t + 2;
                    side_triangles[n + 3] = t + 1;
                    side_triangles[n + 4] = t + 3;
                    side_triangles[n + 5] = t + 2;
                    n += 6;
                }
                // The last six indices close the strip with the quad between the final pair (98,
                // 99) and the first pair (0, 1).
                side_triangles[cut8 * 3 - 6] = (side_triangle_count - 1) * 2 - 2;
                side_triangles[cut8 * 3 - 5] = (side_triangle_count - 1) * 2 - 1;
                side_triangles[cut8 * 3 - 4] = 0;
                side_triangles[cut8 * 3 - 3] = (side_triangle_count - 1) * 2 - 1;
                side_triangles[cut8 * 3 - 2] = 1;
                side_triangles[cut8 * 3 - 1] = 0;
                Vector2[] uvs = new Vector2[(side_triangle_count - 1) * 2];
                for (int u = 0; u < (side_triangle_count - 1) * 2; u++)
                {
                    // U is half of x and V half of the height, so top vertices get V 0.5 and
                    // bottom ones V 0.
                    uvs[u] = new Vector2(uppoints[u].x / 2 , uppoints[u].y / 2);
                }
                mesh.vertices = uppoints;
                mesh.triangles = side_triangles;
                mesh.uv = uvs;
            }
            else//底面
            {
                // Bottom face vertices are read back from face 0's mesh and passed through Helper
                // with height 0, so face 0 must already be built in this loop.
                uppoints = new Vector3[length];
                for (int e = 0; e < length; e++)
                {
                    uppoints[e]= Helper.Vec2ToVec3(Helper.Vec3ToVec2(boundMesh[0].mesh.vertices[e]), 0);
                }
                // Same fan as face 0 with the first and third index of each triangle swapped,
                // which flips the winding so the bottom faces the other way.
                int[] triangle1 = new int[(d.Count - 1) * 3];
                for (int o = 0; o < triangle1.Length; o += 3)
                {
                    triangle1[o] = boundMesh[0].mesh.triangles[o + 2];
                    triangle1[o + 1] = boundMesh[0].mesh.triangles[o + 1];
                    triangle1[o + 2] = boundMesh[0].mesh.triangles[o];
                }
                Vector2[] uvs = new Vector2[d.Count];
                for (int p = 0; p < d.Count; p++)
                {
                    uvs[p] = new Vector2(d[p].x / radius / 2 + 0.5f, d[p].z / radius / 2 + 0.5f);
                }
                mesh.vertices = uppoints;
                mesh.triangles = triangle1;
                mesh.uv = uvs;
            }
            mesh.RecalculateNormals();
            UpdateCollider(boundMesh[f].transform);
        }
    }
    /// <summary>
    /// 多边形
    /// </summary>
    private void UpdatePolygon() 
    {
        // Band: a hexagonal prism with six corners at radius 0.5 around a centre at height 1. The
        // top fan uses index 0 as its centre, and d keeps only the six corners.
        int i = 6;
        Vector3[] uppoints = new Vector3[i + 1];
        List<Vector3> d = new List<Vector3>();
        List<Vector3> downPoint = new List<Vector3>();
        uppoints[0] = new Vector3(0, 1, 0);//上顶点坐标;
        float angle = Mathf.PI * 2;
        var detlaAngle = angle / i;
        float radius = 0.5f;//默认半径.5f
        for (int step = 1; step < uppoints.Length; step++)
        {
            float x = Mathf.Cos(angle);
            float z = Mathf.Sin(angle);
            uppoints[step] = new Vector3(radius * x, 0, radius * z) + uppoints[0];
            d.Add(uppoints[step]);
            angle -= detlaAngle;
        }
        for (int k = 0, max = boundMesh.Length; k < max; k++)
        {
            mesh = boundMesh[k].mesh;
            mesh.Clear();
            if (k == 0) //面部三角形
            {
                // Six fan triangles (18 indices); the last one is rewritten to 0, 6, 1 because the
                // loop's final pass points at index 7.
                int triangle_count = i * 3;
                int[] triangles = new int[triangle_count];
                int s = 0, j = 1;
                for (; s <= triangle_count - 1; s += 3, j++)
                {
                    triangles[s] = 0;
                    triangles[s + 1] = j;
                    triangles[s + 2] = j + 1;
                }
                triangles[triangle_count - 3] = 0;
                triangles[triangle_count - 2] = i;
                triangles[triangle_count - 1] = 1;
                Vector2[] uvs = new Vector2[i + 1];
                for (int p = 0; p < uvs.Length; p++)
                {
                    uvs[p] = new Vector2(uppoints[p].x / radius / 2 + 0.5f, uppoints[p].z / radius / 2 + 0.5f);
                }
                mesh.vertices = uppoints;
                mesh.triangles = triangles;
                mesh.uv = uvs;
            }
            else if (k == 1)
            {
                // Pass g flattens vertex g of face 0 into uppoints in place. After this branch,
                // uppoints holds the bottom points while d still holds the raised corners.
                for (int g = 0, max2 = uppoints.Length; g < max2; g++)
                {
                    uppoints[g] = Helper.Vec2ToVec3(Helper.Vec3ToVec2(boundMesh[0].mesh.vertices[g]), 0);
                    downPoint.Add(uppoints[g]);
                    // The triangle copy and the mesh assignment run on every pass. The bottom mesh
                    // ends as set by the last pass, after all seven vertices are flattened.
                    int leng = boundMesh[0].mesh.triangles.Length;
                    int[] triangle1 = new int[leng];
                    for (int o = 0; o < leng; o += 3)
                    {
                        triangle1[o] = boundMesh[0].mesh.triangles[o + 2];
                        triangle1[o + 1] = boundMesh[0].mesh.triangles[o + 1];
                        triangle1[o + 2] = boundMesh[0].mesh.triangles[o];
                    }
                    mesh.vertices = uppoints;
                    mesh.triangles = triangle1;
                    mesh.uv = boundMesh[0].mesh.uv;
                }
                // Dropping the centre leaves the six flattened corners, index-aligned with d for
                // the walls.
                downPoint.RemoveAt(0);
            }
            else
            {
                // Wall k joins corner k - 2 to the next corner, wrapping with % 6: k = 7 uses
                // corners 5 and 0.
                mesh.vertices = new Vector3[]
                {
                    d[k-2], downPoint[k-2], downPoint[(k - 1) % i], d[(k - 1) % i]
                };
                mesh.triangles = new int[] { 1, 2, 0, 2, 3, 0 }; //面1
                mesh.uv = MyMesh.PloygonUV(mesh.vertices);
            }
            UpdateCollider(boundMesh[k].transform);
        }
    }
    /// <summary>
    /// 圆锥体
    /// </summary>
    private void UpdateCone() 
    {
        // Cone: a base disc of 50 segments at radius 0.5 on y = 0, with its apex at (0, 1, 0).
        int i = 50;
        Vector3[] uppoints = new Vector3[i + 1];
        List<Vector3> orderVertex = new List<Vector3>();
        List<Vector3> d = new List<Vector3>();
        // Index 0 starts as the base centre; face 1 later moves it up to the apex.
        uppoints[0] = new Vector3(0, 0, 0);//底面中心坐标;
        float angle = Mathf.PI * 2;
        var detlaAngle = angle / i;
        float radius = 0.5f;//默认半径.5f
        for(int step = 1; step < uppoints.Length; step ++)
        {
            float x = Mathf.Cos(angle);
            float z = Mathf.Sin(angle);
            uppoints[step] = new Vector3(radius * x, 0, radius * z);
            orderVertex.Add(uppoints[step]);
            angle -= detlaAngle;
        }
        for (int f = 0, max = boundMesh.Length; f < max; f++)
        {
            mesh = boundMesh[f].mesh;
            mesh.Clear();
            if(f == 0)
            {
                int triangle_count = i * 3;
                int[] triangles = new int[triangle_count];
                int s = 0, j = 1;
                // The base fan is wound j + 1, j, 0, the reverse of the top fans in the other
                // builders, as this disc is the bottom.
                for (; s <= triangle_count - 1; s += 3, j++)
                {
                    triangles[s] = j+1;
                    triangles[s + 1] = j;
                    triangles[s + 2] = 0;
                }
                // Replaces the final triangle, whose loop values point at index 51, with 1, 50, 0.
                triangles[triangle_count - 3] = 1;
                triangles[triangle_count - 2] = i;
                triangles[triangle_count - 1] = 0;
                Vector2[] uvs = new Vector2[i + 1];
                for (int p = 0; p < uvs.Length; p++)
                {
                    uvs[p] = new Vector2(uppoints[p].x / radius / 2 + 0.5f, uppoints[p].z / radius / 2 + 0.5f);
                }
                mesh.vertices = uppoints;
                mesh.triangles = triangles;
                mesh.uv = uvs;
            }else if(f == 1)
            {
                // Slope: face 0's triangles with the winding flipped and its UVs reused, so face 0
                // must already be built.
                int[] triangle1 = new int[boundMesh[0].mesh.triangles.Length];
                for(int o = 0, max2 = boundMesh[0].mesh.triangles.Length; o < max2; o += 3)
                {
                    triangle1[o] = boundMesh[0].mesh.triangles[o + 2];
                    triangle1[o + 1] = boundMesh[0].mesh.triangles[o + 1];
                    triangle1[o + 2] = boundMesh[0].mesh.triangles[o];
                }
                // Moving only the centre vertex up to the apex turns the flat fan into the cone's
                // side over the same 50 ring points; face 0 had already taken its vertices before
                // this change.
                uppoints[0] = new Vector3(0, 1, 0);
                mesh.vertices = uppoints;
                mesh.triangles = triangle1;
                mesh.uv = boundMesh[0].mesh.uv;
            }
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            UpdateCollider(boundMesh[f].transform);
        }
    }
    /// <summary>
    /// 平台
    /// </summary>
    private void UpdatePlatform() 
    {
        // Tube: a frustum with a top ring of radius 0.4 at height 1 and a bottom ring of radius
        // 0.5 at height 0, each with 50 segments.
        int n = 50;
        float radius = 0.4f;
        float innderRadius = 0.5f;
        int length = n + 1;
        Vector3[] uppoints = new Vector3[length]; 
        Vector3[] downPoint = new Vector3[length]; 
        uppoints[0] = new Vector3(0, 1, 0); 
        downPoint[0] = new Vector3(0, 0, 0); 
        float angle = Mathf.PI * 2;
        var detlaAngle = angle / n;
        for (int step = 1; step < length; step++)
        {
            float x = Mathf.Cos(angle);
            float z = Mathf.Sin(angle);
            uppoints[step] = new Vector3(radius * x, 0, radius * z) + uppoints[0]; 
            downPoint[step] = new Vector3(innderRadius * x, 0, innderRadius * z);
            angle -= detlaAngle;
        }

        for (int k = 0, max = boundMesh.Length; k < max; k++)
        {
            mesh = boundMesh[k].mesh;
            mesh.Clear();
            if (k == 0) //面部三角形
            {
                // Top fan as in UpdateCircle: 150 indices, with the last triangle rewritten to 0,
                // 50, 1.
                int triangle_count = (uppoints.Length - 1) * 3;
                int[] triangles = new int[triangle_count];
                int s = 0, j = 1;
                for (; s <= triangle_count - 1; s += 3, j++)
                {
                    triangles[s] = 0;
                    triangles[s + 1] = j;
                    triangles[s + 2] = j + 1;
                }
                triangles[triangle_count - 3] = 0;
                triangles[triangle_count - 2] = length-1;
                triangles[triangle_count - 1] = 1;
                Vector2[] uvs = new Vector2[length];
                for (int p = 0; p < length; p++)
                {
                    // UVs for both caps come from the bottom ring divided by the top radius. Ring
                    // point 1 at x = 0.5 gets u = 0.5 / 0.4 / 2 + 0.5 = 1.125.
                    uvs[p] = new Vector2(downPoint[p].x / radius / 2 + 0.5f, downPoint[p].z / radius / 2 + 0.5f);
                }
                mesh.vertices = uppoints;
                mesh.triangles = triangles;
                mesh.uv = uvs;
            }
            else if (k == 1)//底面
            {
                // Bottom cap: face 0's triangle indices with the winding flipped, laid over
                // downPoint, which has the same centre-then-ring layout.
                int[] triangle1 = new int[(length - 1) * 3];
                for (int o = 0; o < triangle1.Length; o += 3)
                {
                    triangle1[o] = boundMesh[0].mesh.triangles[o + 2];
                    triangle1[o + 1] = boundMesh[0].mesh.triangles[o + 1];
                    triangle1[o + 2] = boundMesh[0].mesh.triangles[o];
                }
                Vector2[] uvs = new Vector2[length];
                for (int p = 0; p < length; p++)
                {
                    uvs[p] = new Vector2(downPoint[p].x / radius / 2 + 0.5f, downPoint[p].z / radius / 2 + 0.5f);
                }
                mesh.vertices = downPoint;
                mesh.triangles = triangle1;
                mesh.uv = uvs;
            }
            else//侧面
            {
                // Side: top point g is taken back from face 0's mesh and bottom point g from
                // downPoint. They are paired even/odd as in the capsule wall, with the same
                // closing quad.
                int side_triangle_count = length;
                uppoints = new Vector3[(side_triangle_count - 1) * 2];
                for (int g = 1; g < length; g++)
                {
                    uppoints[2 * (g - 1)] = boundMesh[0].mesh.vertices[g];
                    uppoints[2 * (g - 1) + 1] = downPoint[g];
                }
                int cut8 = (side_triangle_count - 1) * 2;
                int[] side_triangles = new int[cut8 * 3];
                int n1 = 0;
                for (int t = 0; t < cut8 - 2; t += 2)
                {
                    side_triangles[n1] = t;
                    side_triangles[n1 + 1] = t + 1;
                    side_triangles[n1 + 2] = t + 2;
                    side_triangles[n1 + 3] = t + 1;
                    side_triangles[n1 + 4] = t + 3;
                    side_triangles[n1 + 5] = t + 2;
                    n1 += 6;
                }
                side_triangles[cut8 * 3 - 6] = (side_triangle_count - 1) * 2 - 2;
                side_triangles[cut8 * 3 - 5] = (side_triangle_count - 1) * 2 - 1;
                side_triangles[cut8 * 3 - 4] = 0;
                side_triangles[cut8 * 3 - 3] = (side_triangle_count - 1) * 2 - 1;
                side_triangles[cut8 * 3 - 2] = 1;
                side_triangles[cut8 * 3 - 1] = 0;
                Vector2[] uvs = new Vector2[(side_triangle_count - 1) * 2];
                for (int u = 0; u < (side_triangle_count - 1) * 2; u++)
                {
                    uvs[u] = new Vector2(uppoints[u].x / 2, uppoints[u].y / 2);
                }
                mesh.vertices = uppoints;
                mesh.triangles = side_triangles;
                mesh.uv = uvs;
            }
            UpdateCollider(boundMesh[k].transform);
        }
    }
    /// <summary>
    /// 刨面
    /// </summary>
    private void UpdatePane() 
    {
        // Pane: a square frame. downVertex is the outer rim on the ground, upVertexs the inner rim
        // at the top corners' heights, and downVertexs the inner rim on the ground.
        downVertex = new List<Vector3>();
        foreach (var item in Model.UpVertex)
        {
            downVertex.Add(new Vector3(item.X, 0, item.Z));
        }
        List<Vector3> upVertexs, downVertexs = new List<Vector3>();
        // Inner corners move Parameter.X inward on x and z. The signs point inward only when
        // corners run (min x, min z), (max x, min z), (max x, max z), (min x, max z). Parameter.X
        // = 0.1 moves a corner at (0, 1, 0) to (0.1, 1, 0.1).
        upVertexs = new List<Vector3>() 
        {
            new IVector3(Model.UpVertex[0].X + Model.Parameter.X, Model.UpVertex[0].Y, Model.UpVertex[0].Z + Model.Parameter.X),
            new IVector3(Model.UpVertex[1].X - Model.Parameter.X, Model.UpVertex[1].Y, Model.UpVertex[1].Z + Model.Parameter.X),
            new IVector3(Model.UpVertex[2].X - Model.Parameter.X, Model.UpVertex[2].Y, Model.UpVertex[2].Z - Model.Parameter.X),
            new IVector3(Model.UpVertex[3].X + Model.Parameter.X, Model.UpVertex[3].Y, Model.UpVertex[3].Z - Model.Parameter.X)
        } ;
        foreach (var item in upVertexs)
        {
            downVertexs.Add(new Vector3(item.x, 0, item.z));
        }
        for (int i = 0, max = boundMesh.Length; i < max; i++)
        {
            mesh = boundMesh[i].mesh;
            mesh.Clear();
            // Faces 0–3 are the top rim, 4–7 the outer walls, 8–11 the inner walls and 12–15 the
            // bottom rim. i % 4 and (i + 1) % 4 pick an edge: i = 7 uses corners 3 and 0.
            if (i < 4)
            {
                mesh.vertices = new Vector3[] { Model.UpVertex[i % 4], Model.UpVertex[(i + 1) % 4], upVertexs[(i + 1) % 4], upVertexs[i % 4] };
                mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
            }
            else if (i < 8)
            {
                mesh.vertices = new Vector3[] { Model.UpVertex[i%4], Model.UpVertex[(i + 1) % 4], downVertex[(i + 1) % 4], downVertex[i % 4] };
                mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            }
            else if(i < 12)
            {
                mesh.vertices = new[] { upVertexs[i%4], upVertexs[(i + 1) % 4], downVertexs[(i + 1) % 4], downVertexs[i % 4] };
                mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
            }
            else
            {
                mesh.vertices = new[] { downVertex[i % 4], downVertex[(i + 1) % 4], downVertexs[(i + 1) % 4], downVertexs[i % 4] };
                mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
                // Faces 12 to 15 skip the UV, normal, bounds and collider steps below.
                continue;
            }
            mesh.uv = MyMesh.PloygonUV(mesh.vertices);
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            UpdateCollider(boundMesh[i].transform);
        }
    }
    /// <summary>
    /// 管子
    /// </summary>
    private void UpdatePipe() 
    {
        // Cylinder: a hollow ring of 50 segments and height Parameter.Y, lying between radius 0.5
        // and radius 0.5 - Parameter.X.
        int n = 50;
        float innderRadius = 0.5f;
        // Parameter.X = 0.1 gives a second ring of radius 0.4.
        float outRadius = innderRadius- Model.Parameter.X;
        // Angles run from π down to -π in steps of 2π/50, so the 51st position repeats the first
        // and the ring closes without wrap-around indices.
        float angle = Mathf.PI;
        // 51 angle positions with two vertices each (even on outRadius, odd on the 0.5 ring) give
        // 102 vertices per cap.
        int length = 2 * (n + 1);
        var detlaAngle = Mathf.PI * 2 / n;
        Vector3[] uppoints = new Vector3[length];
        Vector3[] downPoint = new Vector3[length];
        List<Vector3> orderVertex = new List<Vector3>();
        List<Vector3> downorderVertex = new List<Vector3>();
        for (int step = 0; step< length; step+=2)
        {
            float x = Mathf.Cos(angle);
            float z = Mathf.Sin(angle);
            uppoints[step] = new Vector3(x * outRadius, Model.Parameter.Y, z * outRadius);
            downPoint[step] = new Vector3(x * outRadius, 0, z * outRadius);
            // downorderVertex gathers the top points of the outRadius ring, and orderVertex those
            // of the 0.5 ring.
            downorderVertex.Add(uppoints[step]);
            uppoints[step + 1] = new Vector3(x * innderRadius, Model.Parameter.Y, z * innderRadius);
            downPoint[step + 1] = new Vector3(x * innderRadius, 0, z * innderRadius);
            orderVertex.Add(uppoints[step + 1]);
            angle -= detlaAngle;
        }

        for (int i = 0, max = boundMesh.Length; i < max; i++)
        {
            mesh = boundMesh[i].mesh;
            mesh.Clear();
            if (i == 0)
            {
                // 300 indices: each of the 50 passes joins pair temp to pair temp + 2 with two
                // triangles. temp = 0 gives (1, 2, 0) and (1, 3, 2).
                int[] triangle = new int[(length-2) * 3];
                int temp=0;
                for (int j = 0; j < triangle.Length; j += 6)
                {
                    triangle[j] = temp+1;
                    triangle[j+1] = temp+2;
                    triangle[j + 2] = temp;
                    triangle[j + 3] = temp+1;
                    triangle[j + 4] = temp+3;
                    triangle[j + 5] = temp+2;
                    temp+=2;
                }
                mesh.vertices = uppoints;
                mesh.triangles = triangle;
                mesh.uv = MyMesh.PloygonUV(mesh.vertices);
            }
            else if(i == 1)
            {
                // Bottom cap: face 0's triangles flipped over downPoint, which shares its layout,
                // with face 0's UVs reused.
                int[] triangle = new int[boundMesh[0].mesh.triangles.Length];
                for (int j = 0; j < triangle.Length; j += 3)
                {
                    triangle[j] = boundMesh[0].mesh.triangles[j + 2];
                    triangle[j + 1] = boundMesh[0].mesh.triangles[j + 1];
                    triangle[j + 2] = boundMesh[0].mesh.triangles[j];
                }
                mesh.vertices = downPoint;
                mesh.triangles = triangle;
                mesh.uv = boundMesh[0].mesh.uv;
            }
            else if(i == 2)
            {
                // Wall on the 0.5 ring: a top and then a bottom vertex per position (102
                // vertices), stitched as in UpdateCircle.
                int side_triangle_count = orderVertex.Count;
                uppoints = new Vector3[side_triangle_count * 2];
                for (int g = 0; g < orderVertex.Count; g++)
                {
                    uppoints[2 * g] = orderVertex[g];
                    uppoints[2 * g + 1] = new Vector3(orderVertex[g].x, 0, orderVertex[g].z);
                }
                int cut8 = (side_triangle_count ) * 2;
                int[] side_triangles = new int[cut8 * 3];
                int n1 = 0;
                for (int t = 0; t < cut8 - 2; t += 2)
                {
                    side_triangles[n1] = t;
                    side_triangles[n1 + 1] = t + 1;
                    side_triangles[n1 + 2] = t + 2;
                    side_triangles[n1 + 3] = t + 1;
                    side_triangles[n1 + 4] = t + 3;
                    side_triangles[n1 + 5] = t + 2;
                    n1 += 6;
                }
                side_triangles[cut8 * 3 - 6] = side_triangle_count * 2 - 2;
                side_triangles[cut8 * 3 - 5] = side_triangle_count * 2 - 1;
                side_triangles[cut8 * 3 - 4] = 0;
                side_triangles[cut8 * 3 - 3] = side_triangle_count * 2 - 1;
                side_triangles[cut8 * 3 - 2] = 1;
                side_triangles[cut8 * 3 - 1] = 0;
                Vector2[] uvs = new Vector2[side_triangle_count * 2];
                for (int u = 0; u < side_triangle_count * 2; u++)
                {
                    uvs[u] = new Vector2(uppoints[u].x / 2, uppoints[u].y / 2);
                }
                mesh.vertices = uppoints;
                mesh.triangles = side_triangles;
                mesh.uv = uvs;
            }
            else
            {
                // Wall on the outRadius ring: each pair is stored bottom first, the reverse of
                // face 2, so the same triangle pattern gives the opposite winding.
                int side_triangle_count = downorderVertex.Count;
                uppoints = new Vector3[side_triangle_count * 2];
                for (int g = 0; g < downorderVertex.Count; g++)
                {
                    uppoints[2 * g + 1] = downorderVertex[g];
                    uppoints[2 * g] = new Vector3(downorderVertex[g].x, 0, downorderVertex[g].z);
                }
                int cut8 = (side_triangle_count) * 2;
                int[] side_triangles = new int[cut8 * 3];
                int n1 = 0;
                for (int t = 0; t < cut8 - 2; t += 2)
                {
                    side_triangles[n1] = t;
                    side_triangles[n1 + 1] = t + 1;
                    side_triangles[n1 + 2] = t + 2;
                    side_triangles[n1 + 3] = t + 1;
                    side_triangles[n1 + 4] = t + 3;
                    side_triangles[n1 + 5] = t + 2;
                    n1 += 6;
                }
                side_triangles[cut8 * 3 - 6] = side_triangle_count * 2 - 2;
                side_triangles[cut8 * 3 - 5] = side_triangle_count * 2 - 1;
                side_triangles[cut8 * 3 - 4] = 0;
                side_triangles[cut8 * 3 - 3] = side_triangle_count * 2 - 1;
                side_triangles[cut8 * 3 - 2] = 1;
                side_triangles[cut8 * 3 - 1] = 0;
                Vector2[] uvs = new Vector2[side_triangle_count * 2];
                for (int u = 0; u < side_triangle_count * 2; u++)
                {
                    uvs[u] = new Vector2(uppoints[u].x / 2,uppoints[u].y / 2);
                }
                mesh.vertices = uppoints;
                mesh.triangles = side_triangles;
                mesh.uv = uvs;
            }
            UpdateCollider(boundMesh[i].transform);
        }
    }
    private void UpdataBall()
    {
        int i = 6;
        Vector3[] uppoints = new Vector3[i + 1];
        List<Vector3> d = new List<Vector3>();
        List<Vector3> downPoint = new List<Vector3>();
        // Angles start at 1.5π and drop by 1.5π/6 = π/4, so the six points run from 1.5π to π/4 at
        // radius 1 and height 1.
        float angle = Mathf.PI * 1.5f;
        var detlaAngle = angle / i;
        float radius = 1f;
        for (int step = 1; step < uppoints.Length; step++)
        {
            float x = Mathf.Cos(angle);
            float z = Mathf.Sin(angle);
            uppoints[step] =  new Vector3(radius * x, 0, radius * z)+ new Vector3(0,1,0);
            d.Add(uppoints[step]);
            angle -= detlaAngle;
        }

        Debug.Log("aaaaaaaaaaaaaaaa");
    }
    /// <summary>
    /// 更新碰撞
    /// </summary>
    /// <param name="transform"></param>
    private void UpdateCollider(Transform transform) 
    {
        // DestroyImmediate removes the old box at once, unlike Destroy, which waits for the
        // frame's end. The BoxCollider added next is then the only one, and Unity sizes it to the
        // face's current mesh bounds.
        GameObject.DestroyImmediate(transform.GetComponent<BoxCollider>());
        transform.gameObject.AddComponent<BoxCollider>();
    }
    #endregion
}
