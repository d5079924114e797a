/*
 * Builds the default decoration goods for a room from the DefaultGoods config list, matching
 * entries by their trimmed Name. GetDefaultGoods walks the room's walls, the floor, fixed ceiling
 * entries, doorways and free surfaces. For each part it makes one Goods, tagged with a short layer
 * code and the id of the part it attaches to. GetRoomName and GetWallName turn a room type name
 * into the config names used for the floor and wall goods. A static flag, Isdefaulthousetype,
 * clears itself whenever it is read as true.
 */
#region

using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using Room = XM.Room;
using UnityEngine;

#endregion

internal class DefaultDecorateData
{
    private static bool isdefaulthousetype;

    public DefaultDecorateData() { }

    /// <summary>
    /// The getter is one-shot: after the flag is set true, the first read returns true and resets
    /// it, so a second read returns false until the flag is set again.
    /// </summary>
    public static bool Isdefaulthousetype
    {
        get
        {
            var res = isdefaulthousetype;
            if (isdefaulthousetype)
            {
                isdefaulthousetype = false;
            }

            return res;
        }

        set { isdefaulthousetype = value; }
    }

   #region 类

    internal static string GetDefaultPath(string name)
    {
        // The argument is compared untrimmed against the trimmed config name. With no match, Find
        // returns null and reading .Bundle throws, whereas GetDefaultGood returns null.
        return ConfigHelper.Category.DefaultGoods.Find(gl => gl.Name.Trim() == name).Bundle;
    }

    internal static GoodsItem GetDefaultGoodsItem(string name)
    {
        return ConfigHelper.Category.DefaultGoods.Find(gl => gl.Name.Trim() == name);
    }

    internal static Goods GetDefaultGood(string name)
    {
        GoodsItem gi = ConfigHelper.Category.DefaultGoods.Find(g => g.Name.Trim() == name);

        if (gi == null)
        {
            return null;
        }

        return new Goods
        {
            GoodsId = gi.Id.ToString(),
            Path = gi.Bundle,
            Size = gi.Size,
            Layer = LayerMask.NameToLayer(gi.Layer),
            ResType = gi.ResType
        };
    }
    
     /// <summary>
     /// In this overload the layer argument goes into Id. Layer still comes from the config entry's
     /// layer name.
     /// </summary>
     internal static Goods GetDefaultGood(string name, string layer, string roomid, string attchid)
    {
        GoodsItem gi = ConfigHelper.Category.DefaultGoods.Find(g => g.Name.Trim() == name);

        if (gi == null)
        {
            return null;
        }

        return new Goods
        {
            Id = layer,
            RoomId = roomid,
            AttachId = attchid,
            GoodsId = gi.Id.ToString(),
            Path = gi.Bundle,
            Size = gi.Size,
            Layer = LayerMask.NameToLayer(gi.Layer),
            ResType = gi.ResType,
            StyleId = gi.StyleId,
            ModelConfig = gi.ModelConfig
        };
    }

    /// <summary>
    /// GetDefaultGood's null result is added without a check, so the list can hold nulls for names
    /// missing from the config.
    /// </summary>
    internal static List<Goods> GetDefaultGoods(Room room)
    {
        var goods = new List<Goods>();
        var roomId = room.roomname;
        var roomTypeName = DataManager.FindRoom(roomId).Name;

        var wallName = GetWallName(roomTypeName);

        // Each wall id gets its own wall goods, and all of them use the same wall name.
        foreach (string wallId in room.WallIds)
        {
            goods.Add(GetDefaultGood(wallName.ToString(), "QM", roomId, wallId));
        }

        goods.Add(GetDefaultGood(GetRoomName(roomTypeName), "DM", roomId, roomId));
        goods.Add(GetDefaultGood("天花板", "DD", roomId, roomId));
        goods.Add(GetDefaultGood("灯饰", "DD", roomId, roomId));
        goods.Add(GetDefaultGood("踢脚线", "TJ", roomId, roomId));
        goods.Add(GetDefaultGood("顶角线", "DJ", roomId, roomId));

        foreach (WallFace face in room.WallFaces)
        {
            // Each face's ownwall must be a WinDoorWall, since the as-cast result is used
            // directly.
            foreach (var doorWay in (face.ownwall as House.Wall.WinDoorWall).doors)
            {
                int doortype = (int)doorWay.doortype;
                // Door types 3 and 13 get no goods.
                if (doortype == 3 || doortype == 13)
                {
                    continue;
                }

                // The enum name of the door type is the config name. Types of 10 and above are
                // tagged CK and lower ones MD. The attach id is the second '_'-separated part, so
                // "a_7" gives "7".
                goods.Add(GetDefaultGood(((DoorwayType)doortype).ToString(),
                    doortype >= 10 ? "CK" : "MD",
                    roomId,
                    doorWay.doorwayid.Split('_')[1]));
            }
        }

        foreach (Transform sur in DataManager.GetSurfaces(roomId))
        {
            // An empty name matches none of GetWallName's tests, so each surface gets the generic
            // wall name.
            goods.Add(GetDefaultGood(GetWallName(string.Empty), "QM", roomId, sur.name));
        }

        return goods;
    }

    /// <summary>
    /// Names outside the six-item list become 卧室, and 客餐厅 becomes 客厅. For example, 书房 gives 卧室 and
    /// 阳台 stays 阳台.
    /// </summary>
    internal static string GetRoomName(string roomName)
    {
        List<string> specialnames = new List<string> { "卫生间", "阳台", "厨房", "餐厅", "客厅", "客餐厅" };
        if (!specialnames.Contains(roomName))
        {
            roomName = "卧室";
        }

        if (roomName == "客餐厅")
        {
            roomName = "客厅";
        }
        return roomName;
    }

    /// <summary>
    /// Names containing 房 or 卧 get the bedroom wall name, and the three exact names then override
    /// it. For example, 厨房 contains 房 and first gets 卧室墙面, but ends as 厨房墙面.
    /// </summary>
    internal static string GetWallName(string roomName)
    {
        var wallName = "墙面";
        if (roomName.Contains("房") || roomName.Contains("卧"))
        {
            wallName = "卧室墙面";
        }

        if (roomName == "卫生间" || roomName == "阳台" || roomName == "厨房")
        {
            wallName = roomName + "墙面";
        }

        return wallName;
    }
    #endregion
}
