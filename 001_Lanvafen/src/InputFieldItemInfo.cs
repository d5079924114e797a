/*
 * Holds small data fields on UI objects; the estate ones are read back by click handlers to find
 * the chosen estate.
 */
using UnityEngine;

public class TableInfo : MonoBehaviour
{
    public string key;
    public int id;
    public string tableName;
}

public class TwoItemInfo : MonoBehaviour
{
    public string firstId;
}

public class EstateItemInfo : MonoBehaviour
{
    public int id;
    public string estateName;
}

public class HotFloor : MonoBehaviour
{
    public int estatesID;
}
