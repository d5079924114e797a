/// <summary>
/// 装饰物类型。小于3的是贴在面上的贴图类(按所在的面itemframe归组，不单独换算位置)，
/// 从3起是有自己物体的模型类(DecoratePlan按(int)itemtype >= 3区分)
/// </summary>
public enum ItemType
{
    it_floortile = 0,
    it_wallpaper = 1,
    it_pinghua = 2,
    /// <summary>
    /// From 3 upward every member, it_hungceiling (12) included, falls on the model side of the
    /// &gt;= 3 check.
    /// </summary>
    im_jiaju = 3,
    im_ceiling,
    im_walldecor,
    im_door,
    im_window,
    im_fittings,
    im_skirting,
    im_shadehorn,
    im_surface,
    it_hungceiling
}
