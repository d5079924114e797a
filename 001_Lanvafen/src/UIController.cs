/*
 * Manages one UI view from creation to teardown. The first ShowView clones the prefab that
 * UIManager returns for this controller's UIType and parents the clone under the Transform for its
 * layer. It then places the clone among its siblings by depth, passes arguments to the subclass
 * and shows it. DestroyView hides the view with a callback chain that starts with DestroyCallback,
 * then Dispose trims the chain back to that first entry. Subclasses can override SetView,
 * PassValue, Refresh and NeedJudgeView.
 */
using System;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class UIController : IGUIControl
{
    public UIType preUI;

    protected bool resident;//常驻视图
    protected bool isJudgeClose;//判断是否关闭
    protected UIType uiType;
    protected UILayer uiLayer;
    protected UIDepth uiDepth;
    protected int insertIndex;

    protected ViewPresenter view;
    public ViewPresenter View { get { return view; } }
    public bool Resident { get { return resident; } }
    public bool IsJudgeClose { get { return isJudgeClose; } }

    /// <summary>
    /// Starts as DestroyCallback alone. DestroyView appends caller callbacks to it, and Dispose
    /// removes everything after the first entry.
    /// </summary>
    private Action destroyCallback;

    /// <summary>
    /// With no arguments the type is UIType.None, the layer is Back and the depth is Forward.
    /// </summary>
    public UIController() : this(UIType.None) { }
    public UIController(UIType type) : this(type, UILayer.Back) { }
    public UIController(UIType type, UILayer layer) : this(type, layer, UIDepth.Forward) { }
    public UIController(UIType type, UILayer layer, UIDepth depth)
    {
        this.uiType = type;
        this.uiLayer = layer;
        this.uiDepth = depth;
        this.resident = false;
        this.isJudgeClose = false;
        this.destroyCallback = DestroyCallback;
    }

    public UILayer GetUIlayer()
    {
        return uiLayer;
    }

    public void Dispose()
    {
        // Entry 0 is DestroyCallback. For example, after DestroyView(cb) the list is
        // [DestroyCallback, cb], and the loop removes only cb.
        Delegate[] actions = destroyCallback.GetInvocationList();
        if (actions.Length > 1)
        {
            for (int i = 1; i < actions.Length; i++)
            {
                Action action = (Action)actions[i];
                destroyCallback -= action;
            }
        }
    }

    private void CreateView(UIType uitype, UILayer layer, UIDepth depth = UIDepth.Forward, int insertIndex = 0)
    {
        if (uitype == UIType.None)
        {
            return;
        }
        else
        {
            view = UIManager.Instance.GetUI(uitype);
            if (view)
            {
                GameObject obj_ = UnityEngine.Object.Instantiate<GameObject>(view.gameObject);
                if (uiLayer == UILayer.Back)
                {
                    // Passing false as the second argument keeps the clone's local position,
                    // rotation and scale relative to the new parent.
                    obj_.transform.SetParent(UIManager.Instance.uiBack, false);
                }
                else if (uiLayer == UILayer.Middle)
                {
                    obj_.transform.SetParent(UIManager.Instance.uiMiddle, false);
                }
                else if (uiLayer == UILayer.Forward)
                {
                    obj_.transform.SetParent(UIManager.Instance.uiForward, false);
                }
                else if (uiLayer == UILayer.Top)
                {
                    obj_.transform.SetParent(UIManager.Instance.uiTop, false);
                }
                view = obj_.GetComponent<ViewPresenter>();
                // The parent must already be set, because Middle and LastDepth read
                // parent.childCount.
                SetDepth(depth, insertIndex);

                view.transform.localRotation = Quaternion.Euler(Vector3.zero);

                SetView();
            }
        }
    }
    protected virtual void SetView() { }
    /// <summary>
    /// 设置在视图的哪一层
    /// 如果希望当前面板在最上层，可以在设置depth时，调用别的面板的Insert来设置在它们中间
    /// </summary>
    /// <param name="depth"></param>
    /// <param name="insertIndex"></param>
    public void SetDepth(UIDepth depth = UIDepth.Forward, int insertIndex = 0)
    {
        switch (depth)
        {
            case UIDepth.Back:
                view.transform.SetAsFirstSibling();
                break;
            case UIDepth.Middle:
                // With 5 children under the parent this gives index 2.
                int middle = view.transform.parent.childCount / 2;
                view.transform.SetSiblingIndex(middle);
                break;
            case UIDepth.Forward:
                view.transform.SetAsLastSibling();
                break;
            case UIDepth.Insert:
                view.transform.SetSiblingIndex(insertIndex);
                break;
            case UIDepth.LastDepth:
                // With 5 children this gives index 3, which sits just below the last sibling.
                view.transform.SetSiblingIndex(view.transform.parent.childCount - 2);
                break;
        }
        // The depth is stored so that a later CreateView call reuses it.
        uiDepth = depth;
    }
    /// <summary>
    /// 传值
    /// </summary>
    /// <param name="args"></param>
    public virtual void PassValue(params object[] args) { }
    /// <summary>
    /// 销毁该视图
    /// </summary>
    /// <param name="callback"></param>
    public virtual void DestroyView(Action callback = null)
    {
        if (callback != null)
        {
            destroyCallback += callback;
        }
        // If there is no view, Hide is never called, so no callback in the chain runs.
        HideView(destroyCallback);
        // Delegates are immutable, so trimming the field here leaves the chain already passed to
        // HideView unchanged. It only stops later DestroyView calls from repeating old callbacks.
        Dispose();
    }
    /// <summary>
    /// 销毁时元素执行容器
    /// </summary>
    private void DestroyCallback()
    {
        UnityEngine.Object.Destroy(view.gameObject);
        // If this controller's type is the current UI, the current UI reverts to preUI.
        if (uiType == UIManager.Instance.currentUI)
            UIManager.Instance.currentUI = preUI;
        view = null;
    }
    /// <summary>
    /// 创建视图
    /// </summary>
    public void CreateView()
    {
        CreateView(uiType, uiLayer, uiDepth, insertIndex);
    }
    /// <summary>
    /// 显示视图
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="args"></param>
    public virtual void ShowView(Action callback, params object[] args)
    {
        if (!view)
        {
            CreateView();
        }
        // Values are passed before Show so the subclass has its data when the view appears.
        PassValue(args);
        // A view must exist at this point. CreateView leaves it null when uiType is None or when
        // UIManager returns no prefab.
        view.Show(callback);
    }
    public virtual void Refresh()
    { }
    /// <summary>
    /// 隐藏视图
    /// </summary>
    /// <param name="callback"></param>
    public virtual void HideView(Action callback = null)
    {
        if (view)
        {
            view.Hide(callback);
        }
    }
    /// <summary>
    /// 窗体激活
    /// </summary>
    /// <param name="active">是否激活</param>
    public virtual void Active(bool active)
    {
        if (view)
        {
            view.Active(active);
        }
    }

    public virtual void NeedJudgeView(Action callback = null)
    {
    }
}
