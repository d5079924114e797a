using System;

/// <summary>
/// 全局回调事件
/// </summary>
public static class CallBackEvent
{
    public static Action InputClickEvent;
}
