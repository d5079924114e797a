/*
 * Holds the one open control view and the controller behind it. Open closes any current view,
 * records the controller's public methods tagged with ActionNameAttribute under their action
 * names, then instantiates the prefab from Resources and passes the arguments to the view. Views
 * call Execute with an action name to reach the controller without holding a reference to it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 界面控制帮助类
/// </summary>
public static class ViewHelper
{
    /// <summary>
    /// 界面控制
    /// </summary>
    private static IControlView view;

    /// <summary>
    /// 当前界面
    /// </summary>
    public static IControlView View
    {
        get
        {
            return view;
        }
    }

    /// <summary>
    /// 控制器
    /// </summary>
    private static ISelect controller;

    /// <summary>
    /// 行为
    /// </summary>
    private static Dictionary<string, MethodInfo> methods;

    /// <summary>
    /// 打开界面
    /// </summary>
    public static void Open(ISelect _controller, params object[] args)
    {
        // The prefab name is the runtime type name of the first argument, which must not be null;
        // for example, a StructuralPart loads "NewUI/Prefabs/Control/StructuralPartView".
        Open(_controller, args[0].GetType().Name, args);
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    public static void Open(ISelect _controller, string prefabName, params object[] args)
    {
        if (view != null)
        {
            // Close runs before controller and methods are replaced, so the previous controller's
            // "Close" action is the one executed.
            Close();
        }

        controller = _controller;
        methods = new Dictionary<string, MethodInfo>();

        // GetMethods returns public instance and static methods, inherited ones included; two
        // methods with the same action name make Add throw.
        var methodInfos = _controller.GetType().GetMethods();

        foreach (var methodInfo in methodInfos)
        {
            var nameAttribute = (ActionNameAttribute)Attribute.GetCustomAttribute(methodInfo, typeof(ActionNameAttribute));

            if (nameAttribute != null)
            {
                methods.Add(nameAttribute.Name, methodInfo);
            }
        }

        var prefab = Resources.Load<GameObject>("NewUI/Prefabs/Control/" + prefabName + "View");
        var go = GameObject.Instantiate(prefab);
        go.name = prefab.name;
        // worldPositionStays is false, so the prefab keeps its local layout under the UI root.
        go.transform.SetParent(Singleton<UIManager>.Instance.uiBack, false);
        go.transform.SetAsLastSibling();
        LanguageHelper.ChangeLauguage(go.transform, null);

        view = go.GetComponent<IControlView>();
        // Open runs right after instantiation, before Unity calls the view's Start, so the view
        // has its data when it builds its controls.
        view.Open(args);
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public static void Close()
    {
        if (view != null)
        {
            // The controller must register a "Close" action, or this lookup throws before the view
            // is closed.
            Execute("Close");

            view.Close();
            view = null;
        }
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public static void Refresh()
    {
        if (view != null)
        {
            view.Refresh();
        }
    }

    /// <summary>
    /// 执行行为
    /// </summary>
    /// <param name="behaviour">行为标识</param>
    public static void Execute(string behaviour, params object[] args)
    {
        // An unknown name throws KeyNotFoundException, and args must match the target method's
        // parameters; calling this before any Open fails because methods is still null.
        var methodInfo = methods[behaviour];
        methodInfo.Invoke(controller, args);
    }
}
