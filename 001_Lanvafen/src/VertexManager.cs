/*
 * Creates, tracks and destroys vertex scene objects in a dictionary keyed by the current plan id,
 * then by vertex id. CreateVertex updates the plan data before InstantiateVertex builds the
 * object, and DeleteVertex removes it from both. Init creates only the outer dictionary, so an
 * inner one for the current plan id must exist before any other method indexes it, or a
 * KeyNotFoundException is thrown.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public class VertexManager : Singleton<VertexManager>
{
    public Dictionary<string, Dictionary<string, VertexController>> vertexs;
    private GameObject pointPrefab;

    protected override void Init()
    {
        this.pointPrefab = Resources.Load<GameObject>("Line/Prefabs/quad");
        vertexs = new Dictionary<string, Dictionary<string, VertexController>>();
    }

    /// <summary>
    /// 创建一个交点
    /// </summary>
    /// <param name="vertex">交点数据</param>
    public void CreateVertex(Vertex vertex)
    {
        var existing = HousePlanHelper.Plan.Vertexs.Find(v => v.Id == vertex.Id);
        // A duplicate id is ignored, so the plan data and the scene keep one entry per vertex.
        if (existing != null) return;
        //更新数据模型
        HousePlanHelper.AddVertex(vertex);

        //实例化物体
        InstantiateVertex(vertex);
    }

    public void InstantiateVertex(Vertex vertex)
    {
        GameObject point = GameObject.Instantiate(this.pointPrefab, Helper.Vec2ToVec3(vertex.Data, GlobalValue.pointYValue), Quaternion.Euler(new Vector3(90, 0, 0)));
        point.layer = GlobalValue.layerTo2D;
        point.AddComponent<VertexView>();
        point.transform.parent = DataController.Instance.VertexsParent;

        point.name = vertex.Id;
        // Clicking starts off and is enabled later by DrawDownVertexSet or SetCollider.
        point.GetComponent<Collider>().enabled = false;
        // Dictionary.Add throws if this vertex id is already registered for the plan.
        this.vertexs[HousePlanHelper.PlanInfo.Id].Add(vertex.Id, new VertexController(vertex, point));
    }

    public void DeleteVertex(Vertex vertex)
    {
        HousePlanHelper.RemoveVertex(vertex.Id);

        //销毁物体
        GameObject.Destroy(DataController.Instance.VertexsParent.Find(vertex.Id).gameObject);
        this.vertexs[HousePlanHelper.PlanInfo.Id].Remove(vertex.Id);
    }

    public void CloseView()
    {
        foreach (var vertex in vertexs[HousePlanHelper.PlanInfo.Id])
        {
            vertex.Value.UnSelect();
        }
    }

    /// <summary>
    /// 每次进入或退出画墙的时候关闭点集合的显示
    /// </summary>
    public void DrawDownVertexSet()
    {
        foreach (VertexController item in vertexs[HousePlanHelper.PlanInfo.Id].Values)
        {
            item.DrawDownVertexSet();
        }
    }

    ///<summary>设置是否交点可被点击</summary>
    public void SetCollider(bool isable)
    {
        // This walks every child of VertexsParent rather than the dictionary, so it reaches points
        // from all plans under that parent.
        foreach (Transform child in DataController.Instance.VertexsParent)
        {
            if (child.GetComponent<Collider>())
            {
                child.GetComponent<Collider>().enabled = isable;
            }
        }
    }
}
