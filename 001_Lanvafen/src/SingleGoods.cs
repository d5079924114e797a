/*
 * Holds the numeric goods ID that GoodsView assigns to each grid cell.
 */
using UnityEngine;

public class SingleGoods : MonoBehaviour
{
    private int id;

    public int ID
    {
        set { id = value; }
        get { return id; }
    }
}
