/// <summary>
/// 验证码类型，以整数传给APIHelper.ApplyAuthCode：注册1、登录2、修改密码3、修改手机4
/// </summary>
public static class AuthCodeType
{
    public const int ForEmail = 3;
}
