using UnityEngine;
using System;

/// <summary>
/// 控制器绑定行为
/// </summary>
public class ActionNameAttribute : Attribute
{
    /// <summary>
    /// The name given here is the key ViewHelper.Execute uses to find this method.
    /// </summary>
    private string name;

    /// <summary>
    /// 控制器绑定行为
    /// </summary>
    /// <param name="name">行为名称</param>
    public ActionNameAttribute(string name)
    {
        this.name = name;
    }

    /// <summary>
    /// 名称
    /// </summary>
    public string Name
    {
        set
        {
            name = value;
        }
        get
        {
            return name;
        }
    }
}
