/*
 * Undo/redo history kept on two stacks of IStep. New steps go onto the history, undo moves steps
 * to the forward stack and redo moves them back. Non-keyframe steps are undone and redone together
 * with their neighbours, so one user action can span several steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class UndoRedo
{
    //构造历史栈
    private Stack<IStep> _history = new Stack<IStep>();
    //构造前进栈
    private Stack<IStep> _forward = new Stack<IStep>();

    /// <summary>
    /// Set during StepRollback so that any AddStep called from a rollback callback is ignored
    /// instead of recorded.
    /// </summary>
    public bool rollback;
    /// <summary>
    /// 添加一步操作
    /// </summary>
    public void AddStep(IStep step)
    {
        if (!rollback)
        {
            _history.Push(step);
            // A new action discards whatever could have been redone.
            _forward.Clear();
        }
    }

    /// <summary>
    /// Undoes exactly one step, without closing views, grouping non-keyframes or setting the
    /// rollback flag.
    /// </summary>
    public void StepRollback(int num)
    {
        if (_history.Count == 0) return;
        IStep step = _history.Pop();
        step.Rollback();
        _forward.Push(step);
    }

    /// <summary>
    /// 回滚一步
    /// </summary>
    public void StepRollback()
    {
        rollback = true;
        ViewHelper.Close();
        DecorateMenuModel.curSelectRoomId = null;
        Singleton<WallManager>.Instance.CloseAB();
        Singleton<VertexManager>.Instance.CloseView();
        if (_history.Count == 0) { rollback = false; return; }
        IStep step = _history.Pop();
        step.Rollback();
        _forward.Push(step);
        // Keeps undoing while the step below is not a keyframe. With history K1, N2, K3 (K3 on
        // top), one call undoes K3 and N2 and stops at K1.
        if (_history.Count > 0 && !_history.Peek().Keyframe())
        {
            StepRollback();
        };
        rollback = false;
    }

    /// <summary>
    /// 前进一步
    /// </summary>
    public void StepForward()
    {
        if (_forward.Count == 0) return;
        IStep step = _forward.Pop();
        step.Forward();
        _history.Push(step);
        // Mirrors the undo grouping: after that undo N2 is on top of the forward stack, so redo
        // replays N2 and then K3 and stops.
        if (!step.Keyframe())
        {
            StepForward();
        }
    }

    public int ForwardCount()
    {
        return _forward.Count;
    }

    public int HistoryCount()
    {
        return _history.Count;
    }

    /// <summary>
    /// 清除记录
    /// </summary>
    public void Clear()
    {
        _forward.Clear();
        _history.Clear();
    }
}
public class Step<T> : IStep
{
    private T source;
    private T destination;
    private Action<T> forward;
    private Action<T> rollback;
    private bool keyframe;

    /// <summary>
    /// One action serves both ways, with redo applying it to destination and undo to source.
    /// </summary>
    public Step(T source, T destination, Action<T> action, bool keyframe = true)
    {
        this.source = source;
        this.destination = destination;
        forward = action;
        rollback = action;
        this.keyframe = keyframe;
    }

    /// <summary>
    /// The same value serves both ways, with separate redo and undo actions.
    /// </summary>
    public Step(T value, Action<T> action, Action<T> rollback, bool keyframe = true)
    {
        source = value;
        destination = value;
        forward = action;
        this.rollback = rollback;
        this.keyframe = keyframe;
    }

    public void Forward() { forward(this.destination); }

    public void Rollback() { rollback(this.source); }

    public bool Keyframe() { return this.keyframe; }
}
