/*
 * Unity component that only stores a GoodsStyleDetail and one GameObject reference.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class GoodItemStyle : MonoBehaviour
{
    public GoodsStyleDetail goodsStyle;
    public GameObject selectObj;
}
