/*
 * Static event hub that the request layer raises for error messages, info tips, the start and end
 * of a waiting lock, and unauthorised replies. Each Handle method invokes its event only when a
 * subscriber is attached, so raising an event with no listeners does nothing.
 */
using System;

public class HTTPEvents
{
    #region 错误提示
    public static event Action<int, string> OnErrorEvent;

    public static void ErrorHandle(int code, string error)
    {
        if (OnErrorEvent != null)
        {
            OnErrorEvent(code, error);
        }
    }
    #endregion

    #region 普通提示
    public static event Action<string> OnInfoTipsEvent;

    public static void InfoTipsHandle(string info)
    {
        if (OnInfoTipsEvent != null)
        {
            OnInfoTipsEvent(info);
        }
    }
    #endregion

    #region 通讯锁定
    public static event Action OnStartWaitingEvent;

    public static void StartWaitingHandle()
    {
        if (OnStartWaitingEvent != null)
        {
            OnStartWaitingEvent();
        }
    }
    #endregion

    #region 解除通讯锁定
    public static event Action<bool, string> OnEndWaitingEvent;

    /// <summary>
    /// With the defaults, a plain call reports success with no tip; MJAPIHelper passes true
    /// whenever the reply status is nonzero.
    /// </summary>
    public static void EndWaitingHandle(bool error = false, string tips = null)
    {
        if (OnEndWaitingEvent != null)
        {
            OnEndWaitingEvent(error, tips);
        }
    }
    #endregion

    #region 登录授权
    public static event Action<int, string> OnUnAuthEvent;

    public static void UnAuthHandle(int code, string error)
    {
        if (OnUnAuthEvent != null)
        {
            OnUnAuthEvent(code, error);
        }
    }
    #endregion
}
