/*
 * Stores, in a static field, the number in the name of the last cell the pointer entered.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TextureCell : MonoBehaviour, IPointerEnterHandler
{
    public static int publiNumber = 0;

    public void OnPointerEnter(PointerEventData eventData)
    {
        publiNumber = int.Parse(name);//指针进入时按编号记录
    }
}
