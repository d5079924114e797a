/*
 * Keeps one vertex controller per vertex id, grouped by plan id, and builds the marker objects for
 * an area's vertices. CreateVertex spawns each marker from the prefab that Init loads and parents
 * it under a new object named after the area. It then registers the controller under the current
 * plan. DrawDownVertexSet and DeletePavingVertex then work on that same current-plan dictionary.
 * Init must run first, and the current plan's inner dictionary must already exist, or the indexer
 * throws KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;

public class PavingVertexManager : Singleton<PavingVertexManager>
{

    #region 字段
    public Dictionary<string, Dictionary<string, PavingVertexController>> pavingVertexs;
    private GameObject pointPrefab;
    private float height;
    #endregion

    #region override Method

    protected override void Init()
    {
        pointPrefab = Resources.Load<GameObject>("Line/Prefabs/quad");
        pavingVertexs = new Dictionary<string, Dictionary<string, PavingVertexController>>();
    }

    /// <summary>
    /// 创建区域顶点
    /// </summary>
    /// <param name="vertexs"></param>
    public void CreateVertex(List<Vertex> vertexs, GameObject parent)
    {
        var wallParent = new GameObject(parent.name);
        wallParent.layer = GlobalValue.layerToPH;
        wallParent.transform.parent = DataController.Instance.AreaVertexsParent;
        // Markers sit 0.2 above the area's paving height. The area is found by the parent's name,
        // so that name must be a key in the current plan's areas.
        height = PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][parent.transform.name].PavingHeight + 0.2f;
        foreach (Vertex vertex in vertexs)
        {
            var vertexObj = GameObject.Instantiate(pointPrefab, Helper.Vec2ToVec3(vertex.Data, height), Quaternion.Euler(new Vector3(90, 0, 0)));
            vertexObj.layer = GlobalValue.layerToPH;
            vertexObj.AddComponent<PavingVertexView>();
            vertexObj.transform.parent = wallParent.transform;
            vertexObj.name = vertex.Id;
            // Colliders start off, so markers ignore the mouse until DrawDownVertexSet turns them
            // on.
            vertexObj.GetComponent<Collider>().enabled = false;
            // Dictionary.Add throws if this vertex id is already registered for the current plan.
            pavingVertexs[HousePlanHelper.PlanInfo.Id].Add(vertex.Id,new PavingVertexController(vertex, vertexObj));
        }
        // Runs once after all markers are built, not once per vertex.
        PavingGenerator.Instance.UpdateAllVertexList();
    }

    public void DrawDownVertexSet()
    {
        foreach (var item in pavingVertexs[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.DrawDownVertexSet();
        }
    }


    internal void DeletePavingVertex(Vertex item)
    {
        pavingVertexs[HousePlanHelper.PlanInfo.Id].Remove(item.Id);
    }
    #endregion

}
