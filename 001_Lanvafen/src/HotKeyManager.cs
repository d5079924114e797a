/*
 * Polls the keyboard and mouse and turns key combinations into calls. HotKey() with no arguments
 * is the per-frame entry. It updates the batch-wallpaper flag on every call, and only outside 2D
 * view with a current plan does it route Ctrl+Z, Ctrl+Y and right-button release to the plan's
 * undo, redo and right-click handlers. The overload maps a HotKeyType to a check method, which
 * runs its action only on the frame its condition is met.
 */
using System;
using UnityEngine;

public class HotKeyManager : ISingleton<HotKeyManager>
{

    public delegate void HotKeyEven<T>(T t);

    public HotKeyEven<Action> rightclick;



    public static void HotKey()
    {
        // BatchWall ignores its action, so null is passed, and the flag is refreshed whatever the
        // view.
        HotKey(HotKeyType.BatchWall, null);
        if (!Main.Is2DView && Common.CurPlan != null)
        {
            HotKey(HotKeyType.Undo, Common.CurPlan.OnUndo);
            HotKey(HotKeyType.Redo, Common.CurPlan.OnRedo);
            HotKey(HotKeyType.RightClick, Common.CurPlan.decoratemanager.RightClick);
        }
    }


    public static void HotKey(HotKeyType hotkey, Action action)
    {
        // LeftDoubleClick and other have no case, so they do nothing.
        switch (hotkey)
        {
            case HotKeyType.Undo:
                Undo(action);
                break;
            case HotKeyType.Redo:
                Redo(action);
                break;
            case HotKeyType.BatchWall:
                BatchWall(action);
                break;
            case HotKeyType.RightClick:
                RightClick(action);
                break;
            default:
                break;
        }
    }

    public static void Undo(Action action)
    {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            // GetKeyDown is true only on the frame z goes down, so holding the keys runs undo once
            // rather than every frame.
            if (Input.GetKeyDown("z"))
            {
                Debug.Log(Main.CurState + ",,," + Main.Is2DView + ",,," + Singleton<UIManager>.Instance.currentUI);

                action();
            }
        }
    }

    public static void Redo(Action action)
    {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (Input.GetKeyDown("y"))
            {
                action();
            }
        }
    }

    public static void BatchWall(Action action)
    {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            // The flag mirrors whether Ctrl is held right now; releasing Ctrl clears it on the
            // next poll.
            Global.IsBatchWallpaper = true;
        }
        else
        {
            Global.IsBatchWallpaper = false;
        }
    }

    private static void RightClick(Action action)
    {
        if (InputPag.Instance.InputClickUp(1))
        {
            action();
        }
    }

}

public enum HotKeyType
{
    Undo,
    Redo,
    BatchWall,
    RightClick,
    LeftDoubleClick,
    other
}
