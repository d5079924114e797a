/*
 * Holds a singleton dictionary of goods items keyed by int, empty at start.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReplaceGoodsModel : Singleton<ReplaceGoodsModel>
{
    public Dictionary<int, GoodsItem> goodsItemDict = new Dictionary<int, GoodsItem>();

}
