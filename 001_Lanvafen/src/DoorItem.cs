using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 门窗物品上的组件：开关门、爆炸图、翻转和删除
/// </summary>
public class DoorItem : BaseItemComponent
{
    /// <summary>
    /// 门的动画，配件中随门开合的物体登记在这里
    /// </summary>
    public Component dooranim;

    private bool isopen;
    private bool isboom;

    /// <summary>
    /// 爆炸前各部件的位置
    /// </summary>
    private readonly Dictionary<Transform, Vector3> boomfrom = new Dictionary<Transform, Vector3>();

    /// <summary>
    /// 开门时随门转动的角度
    /// </summary>
    private const float OpenAngle = 90f;

    /// <summary>
    /// 爆炸图中各部件离开中心的比例
    /// </summary>
    private const float BoomScale = 0.5f;

    private void Awake()
    {
        dooranim = gameObject.EXCreateComponent<MULAnimationManager>();
    }

    /// <summary>
    /// 开关门(Switch)、镜像(Mirror)，其余操作门不响应
    /// </summary>
    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        if (objbehaviour == ObjBehaviour.Switch)
        {
            Switch();
        }
        else if (objbehaviour == ObjBehaviour.Mirror)
        {
            transform.localScale = transform.localScale.Mul(new Vector3(-1, 1, 1));
            decitem.itemscale.x *= -1;
            Scale = decitem.itemscale;
        }
    }

    /// <summary>
    /// 登记的物体绕自身竖直轴转开或转回
    /// </summary>
    private void Switch()
    {
        isopen = !isopen;
        float angle = isopen ? OpenAngle : -OpenAngle;
        foreach (GameObject animobj in (dooranim as MULAnimationManager).animObjs)
        {
            if (animobj)
            {
                animobj.transform.Rotate(Vector3.up, angle, Space.Self);
            }
        }
    }

    /// <summary>
    /// 是否在爆炸图状态
    /// </summary>
    public bool IsBoom()
    {
        return isboom;
    }

    /// <summary>
    /// 切换爆炸图：各部件沿离开门中心的方向移开，再次调用回到原位
    /// </summary>
    public void Boom()
    {
        isboom = !isboom;
        if (!isboom)
        {
            foreach (var part in boomfrom)
            {
                part.Key.localPosition = part.Value;
            }
            boomfrom.Clear();
            return;
        }
        Vector3 center = CombineMeshes.GetBounds(gameObject).center;
        foreach (Transform part in transform)
        {
            boomfrom[part] = part.localPosition;
            part.position += (CombineMeshes.GetBounds(part.gameObject).center - center) * BoomScale;
        }
    }

    /// <summary>
    /// 绕竖直轴转动门(门的朝向与门洞不一致时)
    /// </summary>
    public void RotateDoor(float angle)
    {
        transform.Rotate(Vector3.up, angle, Space.Self);
    }

    public override void Remove()
    {
        decitem.decorateplan.DeleteAItem(decitem);
    }
}
