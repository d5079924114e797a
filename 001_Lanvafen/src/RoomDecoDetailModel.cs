/*
 * Builds deep copies of the room and public decoration data held in GameObject-keyed dictionaries,
 * and maps unit names to display symbols. Each public dictionary copier walks every entry and
 * passes the value to a private per-object copier. That copier in turn copies its item lists
 * element by element into new lists of new objects. Assigning fields or adding and removing items
 * in the copy therefore leaves the source objects unchanged. The keys stay the same GameObject
 * instances as in the source.
 */
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RoomDecoDetailModel : Singleton<RoomDecoDetailModel>
{
    /// <summary>
    /// Callers pass a unit name and show the result. 平米 becomes '㎡ ' with a trailing space and 米
    /// becomes 'm'. Any other value, including null, falls to the default branch and is returned
    /// unchanged.
    /// </summary>
    public string ConvertSymbol(string symbol)
    {
        switch (symbol)
        {
            case "平米":
                return "㎡ ";
            case "米":
                return "m";
            default:
                return symbol;
        }
    }

    public Dictionary<GameObject,PublicDeco> CopyPublicDecoDict(Dictionary<GameObject, PublicDeco> publicDecoList)
    {
        var copyDict = new Dictionary<GameObject, PublicDeco>();
        foreach (var item in publicDecoList)
        {
            // Add can't meet a duplicate key here, because the source is itself a dictionary. The
            // copy therefore has exactly the same key set.
            copyDict.Add(item.Key, CopyPublicDeco(item.Value));
        }

        return copyDict;
    }

    private PublicDeco CopyPublicDeco(PublicDeco publicDeco)
    {
        return new PublicDeco()
        {
            Name = publicDeco.Name, Area = publicDeco.Area, DiffPrice = publicDeco.DiffPrice,
            PublicDecoItems = CopyPublicDecoItemList(publicDeco.PublicDecoItems)
        };
    }

    public Dictionary<GameObject, RoomDeco> CopyRoomDecoDict(Dictionary<GameObject, RoomDeco> roomDecoDic)
    {
        var copyDict = new Dictionary<GameObject, RoomDeco>();
        foreach (var item in roomDecoDic)
        {
            copyDict.Add(item.Key, CopyRoom(item.Value));
        }

        return copyDict;
    }

    private RoomDeco CopyRoom(RoomDeco roomDeco)
    {
        // Every scalar is assigned onto a fresh RoomDeco, and both item lists are rebuilt through
        // the list copiers below.
        var room = new RoomDeco();
        room.Id = roomDeco.Id;
        room.Name = roomDeco.Name;
        room.Area = roomDeco.Area;
        room.WallArea = roomDeco.WallArea;
        room.DiffPrice = roomDeco.DiffPrice;
        room.PublicDecoItems = CopyPublicDecoItemList(roomDeco.PublicDecoItems);
        room.DecoItems = CopyDecoItemList(roomDeco.DecoItems);
        return room;
    }

    private List<PublicDecoItem> CopyPublicDecoItemList(List<PublicDecoItem> publicDeList)
    {
        var copyList = new List<PublicDecoItem>();
        for (int i = 0; i < publicDeList.Count; i++)
        {
            copyList.Add(CopyPublicDecoItem(publicDeList[i]));
        }

        return copyList;
    }

    private List<DecoItem> CopyDecoItemList(List<DecoItem> deList)
    {
        var copyList = new List<DecoItem>();
        // A null item list yields an empty list, so a copied room always ends up with a non-null
        // DecoItems.
        if (deList == null) return copyList;
        for (int i = 0; i < deList.Count; i++)
        {
            copyList.Add(CopyDecoItem(deList[i]));
        }

        return copyList;
    }

    private DecoItem CopyDecoItem(DecoItem deco)
    {
        return new DecoItem()
        {
            GoodsId = deco.GoodsId, Name = deco.Name, SKU = deco.SKU, Amount = deco.Amount, Unit = deco.Unit,
            Price = deco.Price,
            Brand = deco.Brand, Size = deco.Size, Category = deco.Category, Thumb = deco.Thumb, Hide = deco.Hide,
            Remark = deco.Remark
        };
    }

    private PublicDecoItem CopyPublicDecoItem(PublicDecoItem publicDec)
    {
        return new PublicDecoItem()
        {
            Id = publicDec.Id, Name = publicDec.Name, Amount = publicDec.Amount, Unit = publicDec.Unit,
            Price = publicDec.Price, Category = publicDec.Category, Remark = publicDec.Remark, Hide = publicDec.Hide
        };
    }
}
