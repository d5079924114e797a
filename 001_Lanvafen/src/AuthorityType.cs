/// <summary>
/// 商品的公开级别，以整数传给APIHelper.AddGoods的accesslevel(3为公开)
/// </summary>
public enum AuthorityType
{
    PUBLIC = 3
}
