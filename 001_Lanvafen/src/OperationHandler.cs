/*
 * Collects edit records per plan and per element, then reduces each element's history to one net
 * record queued in HandleList. AddHandleDic files records under the current plan's id, which
 * HandleDic must already hold as a key, because the dictionary indexer throws otherwise.
 * HandleParam reads that plan's histories, drops elements created and deleted within them, filters
 * doorways against rooms already queued, and sorts the queue by structure kind.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using System.Linq;

public class OperationHandler : Singleton<OperationHandler>
{
    /// <summary>
    /// The outer key is a plan id and the inner key an element id; each list keeps that element's
    /// records in the order added, so its last entry is the latest.
    /// </summary>
    public Dictionary<string, Dictionary<string, List<Param>>> HandleDic = new Dictionary<string, Dictionary<string, List<Param>>>();
    public List<Param> HandleList = new List<Param>();

    public void AddHandleDic(string id, Param parma)
    {
        //key plan id
        if (!HandleDic[HousePlanHelper.PlanInfo.Id].ContainsKey(id))
        {
            HandleDic[HousePlanHelper.PlanInfo.Id][id] = new List<Param>();
        }
        HandleDic[HousePlanHelper.PlanInfo.Id][id].Add(parma);
    }

    public void HandleParam()
    {
        HandleList.Clear();
        foreach (var item in HandleDic[HousePlanHelper.PlanInfo.Id])
        {
            // Lists are never empty here, since AddHandleDic creates a list only together with its
            // first record. Param is a struct, so changing param.operation below alters this copy,
            // not the stored history.
            var param = item.Value[item.Value.Count - 1];
            if (param.operation == Operation.Modify)
            {
                // Find returns a default Param with a null model when no Create record exists, so
                // a modify becomes a create only for elements created in this history.
                if (item.Value.Find(p => p.operation == Operation.Create).model != null)
                {
                    param.operation = Operation.Create;
                }
            }
            if (param.operation == Operation.Delete)
            {
                // An element whose first record is a create and last a delete has no net change,
                // so it is skipped.
                if (item.Value[0].operation == Operation.Create)
                    continue;
            }
            switch (param.houseStruce)
            {
                case HouseStruct.Doorway:
                    //有可能门的修改在前，墙后
                    if (param.model != null && !string.IsNullOrEmpty((param.model as Doorway).WallId))
                    {
                        if (item.Value[0].operation == Operation.Create)
                        {
                            //有无子结构
                            if (Singleton<DataController>.Instance.DoorwayParent.Find((param.model as Doorway).Id) != null)
                            {
                                var flag = true;
                                // A created doorway is left out when a room already queued
                                // contains its wall.
                                for (int i = 0, len = HandleList.Count; i < len; i++)
                                {
                                    if (HandleList[i].houseStruce == HouseStruct.Room)
                                    {
                                        if ((HandleList[i].model as Room).Walls.Find(w => w.Id == (param.model as Doorway).WallId) != null)
                                        {
                                            flag = false;
                                            break;
                                        }
                                    }
                                }
                                if (flag)
                                {
                                    HandleList.Add(param);
                                }
                            }
                        }
                        else
                        {
                            HandleList.Add(param);
                        }
                    }
                    break;
                case HouseStruct.Room:
                    if (param.model != null)
                    {
                        if (param.operation == Operation.Delete)
                        {
                            // Drops queued doorways on this room's walls or wall surfaces;
                            // decrementing i and len after RemoveAt keeps the next entry from
                            // being skipped and the loop in bounds.
                            for (int i = 0, len = HandleList.Count; i < len; i++)
                            {
                                if (HandleList[i].houseStruce == HouseStruct.Doorway)
                                {
                                    if ((param.model as Room).Walls.Find(w => w.Id == (HandleList[i].model as Doorway).WallId) != null ||
                                        (param.model as Room).WallSurfaces.Find(w => w.Id == (HandleList[i].model as Doorway).WallId) != null)
                                    {
                                        HandleList.RemoveAt(i);
                                        i--;
                                        len--;
                                    }
                                }
                            }
                        }
                        HandleList.Add(param);
                    }
                    break;
                case HouseStruct.Wall:
                    if (param.model != null)
                    {
                        HandleList.Add(param);
                    }
                    break;
                case HouseStruct.Structural:
                    if (param.model != null)
                    {
                        HandleList.Add(param);
                    }
                    break;
                default:
                    break;
            }
        }
        // Sorts by enum value (Room 1, Wall 2, Doorway 3, Structural 4), so rooms come first;
        // OrderBy is stable, so records of equal kind keep their queue order.
        HandleList = HandleList.OrderBy(d => d.houseStruce).ToList();
        if (HandleList.Count > 0)
        {
            HousePlanHelper.PlanInfo.Modified = true;
        }
    }

    public struct Param
    {
        /// <summary>
        /// Cast to Room or Doorway according to houseStruce.
        /// </summary>
        public object model;
        public HouseStruct houseStruce;
        public Operation operation;

        public Param(object model, HouseStruct houseStruce, Operation operation)
        {
            this.model = model;
            this.houseStruce = houseStruce;
            this.operation = operation;
        }
    }

    /// <summary>
    /// These numeric values set the order used by the sort in HandleParam.
    /// </summary>
    public enum HouseStruct
    {
        None = 0, Room = 1, Wall = 2, Doorway = 3, Structural = 4
    }

    public enum Operation
    {
        None = 0, Create = 1, Modify = 2, Delete = 3
    }
}
