/*
 * Holds only Inspector references for one goods detail row: two background objects, input fields
 * for category, name, count, unit, unit price and remark, eye and delete buttons, a mask button
 * over each input, and a total-price label. It has no behaviour, so other code fills and wires
 * these fields.
 */
using UnityEngine;
using UnityEngine.UI;


public class DecoDetailItem : MonoBehaviour
{
    public GameObject lightBg;
    public GameObject darkBg;

    public InputField categoryInputField;
    //货品Image
    public RawImage thumbnail;

    //货品名称
    public InputField nameInputfield;

    //件数
    public InputField countInputField;

    //单位
    public InputField unitInputField;

    //单价
    public InputField unitPriceInputField;

    //备注
    public InputField remarkInputField;

    //控制显隐
    public GameObject btnCloseEye;
    public GameObject btnOpenEye;
    public GameObject btnDelete;

    //input 内容点击按钮
    public GameObject btnCategoryMask;
    public GameObject btnNameMask;
    public GameObject btnCountMask;
    public GameObject btnUnitMask;
    public GameObject btnUnitPriceMask;
    public GameObject btnRemarkMask;

    //总价
    public Text totalPrice;
}
