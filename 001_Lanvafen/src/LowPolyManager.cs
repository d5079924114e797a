/// <summary>
/// 绘制低边形管理
/// </summary>
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

public class LowPolyManager : Singleton<LowPolyManager>
{
    /// <summary>
    /// 反序列化
    /// </summary>
    MyLowPoly tamplatePolys;

    /// <summary>
    /// 设计的低边形父节点
    /// </summary>
    public Transform madePolyParent;

    /// <summary>
    /// 生成的贴纸材质
    /// </summary>
    public Material mat;

    /// <summary>
    /// Keyed by poly id, which also names each poly's root GameObject. Add throws on a duplicate
    /// id.
    /// </summary>
    public Dictionary<string, LowPolyController> polys;

    protected override void Init()
    {
        madePolyParent = GlobalValue._2DParent.Find("madePolyParent");
        // new Material(...) copies the loaded asset, so edits to mat leave the resource unchanged.
        mat = new Material(Resources.Load<Material>("Line/Materials/wall"));

        polys = new Dictionary<string, LowPolyController>();
    }

    /// <summary>
    /// 创建低边形
    /// </summary>
    /// <param name="id">唯一标识</param>
    /// <param name="polyType">低边形类型</param>
    public void CreatePoly(string id, int polyType)
    {
        CreateLowPoly(id, polyType);
    }

    /// <summary>
    /// Cube, Pane and Cylinder get preset data. The five types grouped below share an empty shell
    /// that keeps only the type code.
    /// </summary>
    void CreateLowPoly(string id, int type)
    {
        Lanvafen.MelvoVio.Models.LowPoly poly = null;
        switch (type)
        {
            case LowPolyType.Cube:
                poly = Cube(id);
                break;
            case LowPolyType.Pane:
                poly = Pane(id);
                break;
            case LowPolyType.Cylinder:
                poly = Pipe(id);
                break;
            case LowPolyType.Capsule:
            case LowPolyType.Band:
            case LowPolyType.Cone:
            case LowPolyType.Tube:
            case LowPolyType.Triangular:
                poly = LowPolygon(id, type);
                break;
        }
        ExecuteAdd(poly);
    }

    /// <summary>
    /// The object's name is used as the key, so this only works for poly roots created by
    /// InstantiatePoly.
    /// </summary>
    public void UpdatePosition(GameObject showInfoObj)
    {
        polys[showInfoObj.name].MoveUpdatePosition(showInfoObj.transform.position);
    }

    #region 创建数据

    /// <summary>
    /// 生成低边形长方体顶点
    /// </summary>
    Lanvafen.MelvoVio.Models.LowPoly Cube(string id)
    {
        // Top face as a unit square centred on the origin at height 1, listed corner by corner
        // around the square.
        Vector3[] tempVert = new[]{
                    new Vector3(-0.5f, 1f, -0.5f),//0
                    new Vector3(0.5f, 1f, -0.5f),
                    new Vector3(0.5f, 1f, 0.5f),
                    new Vector3(-0.5f, 1f, 0.5f),
            };

        Lanvafen.MelvoVio.Models.LowPoly poly = new Lanvafen.MelvoVio.Models.LowPoly()
        {
            Id = id,
            Type = 0,
            UpVertex = new List<IVector3>(),
            Surface = new List<string>()
        };

        foreach (var item in tempVert)
        {
            poly.UpVertex.Add((IVector3)item);
        }

        return poly;
    }

    /// <summary>
    ///    生成低边形圆顶点
    /// </summary>
    Lanvafen.MelvoVio.Models.LowPoly Circle(string id, Vector3[] v)
    {
        // Circle, Cone and Polygon copy only v[0] into UpVertex, so v needs at least one element.
        Lanvafen.MelvoVio.Models.LowPoly poly = new Lanvafen.MelvoVio.Models.LowPoly()
        {
            Id = id,
            Type = 10,
            UpVertex = new List<IVector3>(),
            Surface = new List<string>()
        };

        poly.UpVertex.Add((IVector3)v[0]);
        return poly;
    }

    /// <summary>
    /// 生成低边形圆锥顶点
    /// </summary>
    Lanvafen.MelvoVio.Models.LowPoly Cone(string id, Vector3[] v)
    {
        Lanvafen.MelvoVio.Models.LowPoly poly = new Lanvafen.MelvoVio.Models.LowPoly()
        {
            Id = id,
            Type = 30,/*锥体*/
            UpVertex = new List<IVector3>(),
            Surface = new List<string>()
        };

        poly.UpVertex.Add((IVector3)v[0]);
        return poly;
    }

    /// <summary>
    /// 多边形
    /// </summary>
    Lanvafen.MelvoVio.Models.LowPoly Polygon(string id, Vector3[] v)
    {
        Lanvafen.MelvoVio.Models.LowPoly poly = new Lanvafen.MelvoVio.Models.LowPoly()
        {
            Id = id,
            Type = 20,
            UpVertex = new List<IVector3>(),
            Surface = new List<string>()
        };

        poly.UpVertex.Add((IVector3)v[0]);
        return poly;
    }

    /// <summary>
    /// 不规则多面体
    /// </summary>
    Lanvafen.MelvoVio.Models.LowPoly LowPolygon(string id, int type)
    {
        Lanvafen.MelvoVio.Models.LowPoly poly = new Lanvafen.MelvoVio.Models.LowPoly()
        {
            Id = id,
            Type = type,
            UpVertex = new List<IVector3>(),
            Surface = new List<string>()
        };

        return poly;
    }

    /// <summary>
    /// 画板
    /// </summary>
    Lanvafen.MelvoVio.Models.LowPoly Pane(string id)
    {
        Vector3[] tempVert = new[]{
                    new Vector3(-0.5f, 1f, -0.5f),//0
                    new Vector3(0.5f, 1f, -0.5f),
                    new Vector3(0.5f, 1f, 0.5f),
                    new Vector3(-0.5f, 1f, 0.5f),
            };

        // Same square top face as Cube, with type 50 and Parameter (0.25, 0, 0).
        Lanvafen.MelvoVio.Models.LowPoly poly = new Lanvafen.MelvoVio.Models.LowPoly()
        {
            Id = id,
            Type = 50,
            Parameter = new IVector3(0.25f, 0, 0),
            UpVertex = new List<IVector3>(),
            Surface = new List<string>()
        };

        foreach (var item in tempVert)
        {
            poly.UpVertex.Add((IVector3)item);
        }

        return poly;
    }

    /// <summary>
    /// 不规则圆柱管
    /// </summary>
    Lanvafen.MelvoVio.Models.LowPoly Pipe(string id)
    {
        // No vertices: type 60 carries only Parameter (0.25, 1, 0).
        Lanvafen.MelvoVio.Models.LowPoly poly = new Lanvafen.MelvoVio.Models.LowPoly()
        {
            Id = id,
            Type = 60,
            Parameter = new IVector3(0.25f, 1, 0),
            UpVertex = new List<IVector3>(),
            Surface = new List<string>()
        };

        return poly;
    }

    #endregion

    public void ExecuteAdd(Lanvafen.MelvoVio.Models.LowPoly poly)
    {
        InstantiatePoly(poly);
    }

    private void InstantiatePoly(Lanvafen.MelvoVio.Models.LowPoly poly)
    {
        // The order matters. The controller and the plan entry must both exist before SeletObj,
        // because SeletObj calls Done, and the size refresh looks up every plan entry in polys. A
        // LowPolyMade component must be on GlobalValue._2DParent.
        GameObject go = new GameObject(poly.Id);
        go.transform.parent = madePolyParent;
        polys.Add(poly.Id, new LowPolyController(poly, go));//创建的贴纸对象存贮
        LowPolyPlanHelper.Plan.LowPolys.Add(poly);
        GlobalValue._2DParent.GetComponent<LowPolyMade>().SeletObj(go);
    }

    /// <summary>
    /// 用来创建的数据
    /// </summary>
    class MyLowPoly
    {
        public poly[] Poly;

        /// <summary>
        /// Linear search by id that returns null when no entry matches.
        /// </summary>
        public poly this[int polyId]
        {
            get
            {
                for (int i = 0, max = Poly.Length; i < max; i++)
                {
                    if (Poly[i].id == polyId)
                    {
                        return Poly[i];
                    }
                }
                return null;
            }
        }

        public class poly
        {
            public int id;
            public IVector3[] data;
        }
    }
}
