/*
 * Holds the doorways, goods and lights detached when a wall is deleted, so they can be put back
 * into the plan or taken out again as a group. AddToPlan re-creates each item through
 * DoorwayManager and HousePlanHelper. RemoveFromPlan deletes the doorways and removes goods and
 * lights from the plan's lists. The lists keep their contents until Clear is called.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;

public class DeleteDepend {

    /// <summary>
    /// 删除后弃用的门窗
    /// </summary>
    public List<Doorway> doorways;

    /// <summary>
    /// 删除墙后弃用的家具
    /// </summary>
    public List<Goods> goods;

    /// <summary>
    /// 删除墙后弃用的灯光
    /// </summary>
    public List<Lighting> lights;

    public DeleteDepend()
    {
        this.doorways = new List<Doorway>();
        this.goods = new List<Goods>();
        this.lights = new List<Lighting>();
    }

    public void Clear()
    {
        doorways.Clear();
        goods.Clear();
        lights.Clear();
    }

    public void AddToPlan()
    {
        for (int i = 0; i < doorways.Count; i++)
        {
            Singleton<DoorwayManager>.Instance.CreateDoorway(doorways[i]);
        }

        for (int i = 0; i < goods.Count; i++)
        {
            HousePlanHelper.AddDecorateItem(goods[i]);
        }

        for (int i = 0; i < lights.Count; i++)
        {
            HousePlanHelper.WriteLighting(lights[i]);
        }
    }

    /// <summary>
    /// Set to false only while RemoveFromPlan runs and set back to true at the end, so code run
    /// from DeleteDoorway during the loop sees false.
    /// </summary>
    public static bool addOperation = true;
    public void RemoveFromPlan()
    {
        addOperation = false;

        for (int i = 0; i < doorways.Count; i++)
        {
            Singleton<DoorwayManager>.Instance.DeleteDoorway(doorways[i]);
        }

        for (int i = 0; i < goods.Count; i++)
        {
            HousePlanHelper.Plan.DecorateList.Remove(goods[i]);
        }

        for (int i = 0; i < lights.Count; i++)
        {
            HousePlanHelper.Plan.Lights.Remove(lights[i]);
        }

        addOperation = true;
    }
}
