/*
 * Builds and keeps, per house plan, the default decoration Goods for a layout.
 * AddDefaultLayoutDecorate walks the current plan's wall surfaces, doorways and rooms and passes a
 * name and a layer code for each to AddDefaultRoomDecorate. That method resolves room names with
 * GetRoomName or GetWallName and records a Goods only when ConfigHelper.Category.DefaultGoods has
 * a matching entry. Later edits locate entries by AttachId in the list for
 * HousePlanHelper.PlanInfo.Id, and Init creates only an empty dictionary. A list for that plan id
 * must therefore be added before any of these calls, or the dictionary indexer throws
 * KeyNotFoundException.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using System;

public class DefaultDecorateManager : Singleton<DefaultDecorateManager>
{
    /// <summary>
    /// Keyed by plan id; each Goods stores the layer code as its Id and the wall surface, doorway
    /// or room it decorates as its AttachId.
    /// </summary>
    private Dictionary<string, List<Goods>> defalutDecorates;

    public Dictionary<string, List<Goods>> DefalutDecorates
    {
        get
        {
            return defalutDecorates;
        }

        set
        {
            defalutDecorates = value;
        }
    }

    protected override void Init()
    {
        defalutDecorates = new Dictionary<string, List<Goods>>();        
    }

    #region AddDefaultRoomDecorate
    /// <summary>
    /// Unmatched names are dropped silently. Example: layer "QM" with room name "厨房" is looked up
    /// as "厨房墙面", while layers such as "DD" use goodsName unchanged.
    /// </summary>
    public void AddDefaultRoomDecorate(string roomId, string attachId, string goodsName, string layer)
    {
        if (string.IsNullOrEmpty(goodsName)) { return; }

        if (layer == "DM")
        {
            goodsName = GetRoomName(goodsName);
        }

        if (layer == "QM")
        {
            goodsName = GetWallName(goodsName);
        }

        GoodsItem goodsItem = ConfigHelper.Category.DefaultGoods.Find(g=>g.Name.Trim() == goodsName);

        if (goodsItem != null)
        {
            // LayerMask.NameToLayer gives -1 when the configured layer name is not defined in the
            // project.
            Goods temp = new Goods
            {
                Id = layer,
                GoodsId = goodsItem.Id.ToString(),
                RoomId = roomId,
                AttachId = attachId,
                Size = goodsItem.Size,
                Path = goodsItem.Bundle,
                Layer = LayerMask.NameToLayer(goodsItem.Layer),
                ResType = goodsItem.ResType
            };

            defalutDecorates[HousePlanHelper.PlanInfo.Id].Add(temp);
        }

    }

    /// <summary>
    /// Find returns the first entry with this AttachId; room-level entries all use the room id as
    /// AttachId, so for them only the earliest added one changes.
    /// </summary>
    public void SetDefalutDecoratesRoomId(string attachId, string roomId)
    {
        Goods goods = defalutDecorates[HousePlanHelper.PlanInfo.Id].Find(g => g.AttachId == attachId);

        if (goods != null)
        {
            goods.RoomId = roomId;
        }
    }

    public void UpdateDefaultRoomDecorate(string attachId,string goodsName)
    {
        Goods goods = defalutDecorates[HousePlanHelper.PlanInfo.Id].Find(g => g.AttachId == attachId);

        if (goods != null)
        {
            if (string.IsNullOrEmpty(goodsName)) { return; }
            GoodsItem goodsItem = ConfigHelper.Category.DefaultGoods.Find(g => g.Name == goodsName);

            // An unmatched name clears GoodsId and Path but keeps the previous Size and ResType.
            if (goodsItem == null)
            {
                goods.GoodsId = string.Empty;
                goods.Path = string.Empty;
            }
            else
            {
                goods.GoodsId = goodsItem.Id.ToString();
                goods.Size = goodsItem.Size;
                goods.Path = goodsItem.Bundle;
                goods.ResType = goodsItem.ResType;
            }
        }
    }

    public void AddDefaultLayoutDecorate()
    {
        HousePlan housePlan = HousePlanHelper.Plan;

        List<Wall> allWallSurfaces = HousePlanHelper.AllWallSurfaces();

        for (int i = 0; i < allWallSurfaces.Count; i++)
        {
            // The first room whose WallSurfaces holds the surface is used, and its room name, not
            // a wall name, is passed so GetWallName derives the wall goods under "QM".
            Room currentRoom = housePlan.Rooms.Find(m => m.WallSurfaces.Contains(allWallSurfaces[i]));

            AddDefaultRoomDecorate(
                    currentRoom.Id,
                    allWallSurfaces[i].Id,
                    currentRoom.Name,
                    "QM"
                );
        }

        for (int i = 0; i < housePlan.Doorways.Count; i++)
        {
            Wall wall = housePlan.Walls.Find(m => m.Id == housePlan.Doorways[i].WallId);
            // A wall shared by two rooms gives the doorway to whichever room comes first in
            // housePlan.Rooms.
            Room currentRoom = housePlan.Rooms.Find(m => m.Walls.Contains(wall));

            // Enum.GetName returns null for a Type with no named DoorwayType value, so
            // AddDefaultRoomDecorate then adds nothing.
            AddDefaultRoomDecorate(
                currentRoom.Id,
                housePlan.Doorways[i].Id,
                Enum.GetName(typeof(DoorwayType), housePlan.Doorways[i].Type),
                housePlan.Doorways[i].Type >= 10 ? "CK" : "MD"
                );
        }

        for (int i = 0, l = housePlan.Rooms.Count; i < l; i++)
        {
            // Each room gets five candidates attached to its own id; their order decides which one
            // SetDefalutDecoratesRoomId and UpdateDefaultRoomDecorate act on.
            AddDefaultRoomDecorate(housePlan.Rooms[i].Id, housePlan.Rooms[i].Id, housePlan.Rooms[i].Name, "DM");
            AddDefaultRoomDecorate(housePlan.Rooms[i].Id, housePlan.Rooms[i].Id, "天花板", "DD");
            AddDefaultRoomDecorate(housePlan.Rooms[i].Id, housePlan.Rooms[i].Id, "灯饰", "DD");
            AddDefaultRoomDecorate(housePlan.Rooms[i].Id, housePlan.Rooms[i].Id, "踢脚线", "TJ");
            AddDefaultRoomDecorate(housePlan.Rooms[i].Id, housePlan.Rooms[i].Id, "顶角线", "DJ");
        }
    }

    #endregion AddDefaultRoomDecorate

    #region LayoutHelper
    // 处理房间名,让传感数值变成卧室,客厅,餐厅,厨房,卫生间,阳台
    public string GetRoomName(string roomName)
    {
        // Example: "客餐厅" becomes "客厅", and any name outside the listed cases becomes "卧室".
        switch (roomName)
        {
            case "卫生间":
            case "阳台":
            case "厨房":
            case "餐厅":
            case "客厅":
                break;
            case "客餐厅":
                roomName = "客厅";
                break;
            default:
                roomName = "卧室";
                break;
        }
        return roomName;
    }

    public string GetWallName(string roomName)
    {
        // The switch runs before the Contains test so "厨房", which contains "房", maps to "厨房墙面"
        // rather than "卧室墙面".
        switch (roomName)
        {
            case "卫生间":
            case "阳台":
            case "厨房":
                return string.Concat(roomName, "墙面");
            default:
                break;
        }

        // Example: "主卧" or "书房" give "卧室墙面", while "客厅" has neither character and gives "墙面".
        if (roomName.Contains("房") || roomName.Contains("卧"))
        {
            return roomName = "卧室墙面";
        }

        return roomName = "墙面";

    }
    #endregion

    internal int GetDefaultCount(string planid)
    {
        return DefalutDecorates[planid].Count;
    }
}
