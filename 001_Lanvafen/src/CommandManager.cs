/*
 * Runs commands and keeps undo and redo history for edits to decorate items. ActiveBehavious runs
 * a Command, pushes it onto the undo stack and clears the redo stack. OnUndo and OnRedo move the
 * top command between the two stacks and call UnExecuteCommand or ReExecuteCommand on it.
 * CommandFactory picks a concrete command class from an ObjBehaviour value. Most concrete commands
 * undo or redo in three steps: find the item by id in the current plan's decorate manager, pass
 * the stored undo or redo parameter to the item's BaseItemComponent.SetParam, then run
 * ExecuteCommand again.
 */
using UnityEngine;
using System.Collections;
using WELDAREX.Extand;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using WELDAREX;

public class CommandManager  {

    /// <summary>
    /// This field is static, so all managers share it. TransCommand sets it to 1 when it undoes and
    /// to 2 when it redoes.
    /// </summary>
    public static int undoredo = 0;
    /// <summary>
    /// Pending commands. ExeBehavious empties this list as it runs them.
    /// </summary>
    public List<ICommand> commands = new List<ICommand>();
    Stack<Command> UndoCommands = new Stack<Command>();
    Stack<Command> RedoCommands = new Stack<Command>();
   
    public CommandManager() {
	}
    /// <summary>
    /// Walks the list from last to first and removes each command after it runs, so later-added
    /// commands run first. For example, [A, B] runs B and then A, and ends empty. If a command
    /// throws, that command and the ones before it stay in the list.
    /// </summary>
    public void ExeBehavious()
    {
        for (int i = commands.Count - 1; i >= 0; i--)
        {
            commands[i].ExecuteCommand();
            commands.RemoveAt(i); 
        }
    }
    public void ExeBehavious(Command com)
    {
        // Clears anything already pending, so only the given command runs.
        commands.Clear();
        AddCommand(com);
        ExeBehavious();
    }
    public void ActiveBehavious(Command command)
    {
        ExeBehavious(command);
        // Pushing after running means a command that throws never reaches the undo stack. Pushing
        // also clears the redo stack, so any new action discards the redo history.
        OnPush(command);
    }
    public void OnPush(Command command)
    {
        UndoCommands.Push(command);
        RedoCommands.Clear();
    }
    internal  void OnUndo()
    {
        // An empty undo stack makes undo do nothing.
        if (UndoCommands.Count == 0)
            return;
        Command command = UndoCommands.Pop();
        // The command moves onto the redo stack before its undo runs, so it sits there even if
        // UnExecuteCommand throws.
        RedoCommands.Push(command);
        command.UnExecuteCommand();
    }

    internal void OnRedo()
    {
        if (RedoCommands.Count == 0)
            return;
        Command command = RedoCommands.Pop();
        UndoCommands.Push(command);
        command.ReExecuteCommand();
    }

    internal void AddCommand(ICommand command)
    {
         commands.Add(command);
    }


    /// <summary>
    /// Returns null for None, Replace, Create and any value not listed, so callers must handle a
    /// null result. Each class takes its item differently: Rotate, Remove, Mirror and Copy use the
    /// DecorateItem passed in, Scale finds the item from itemname, and Trans gets both.
    /// </summary>
    internal static ICommand  CommandFactory(ObjBehaviour objbehaviour,  DecorateItem decitem, string itemroomname,string itemname, object undoparam, object redoparam)
    {
        ICommand command = null;
        switch (objbehaviour)
        {
            case ObjBehaviour.None:
                break;
            case ObjBehaviour.Remove:
                command = new RemoveItemCommand(objbehaviour, itemroomname, decitem, undoparam, redoparam);
                break;
            case ObjBehaviour.Rotate:
                // RotateCommand takes the item before the room name, which is the reverse of the
                // other constructors here.
                command = new RotateCommand(objbehaviour, decitem, itemroomname, undoparam, redoparam);
                break;
            case ObjBehaviour.Mirror:
                command = new MirrorCommand(objbehaviour, itemroomname, decitem, undoparam, redoparam);
                break;
            case ObjBehaviour.Replace:
                break;
            case ObjBehaviour.Copy:
                command = new CopyItemCommand(objbehaviour, itemroomname, decitem, undoparam, redoparam);
                break;
            case ObjBehaviour.Scale:
                // Scale ignores decitem and finds the item in the current plan by itemname when
                // the command is built.
                command = new ScaleCommand(objbehaviour, itemroomname, itemname, undoparam, redoparam);
                break;
            case ObjBehaviour.Trans:
                command = new TransCommand(objbehaviour,  decitem, itemroomname,itemname, undoparam, redoparam);
                break;
            case ObjBehaviour.Create:
                break;
            default:
                break;
        }return command;

    }
}

/// <summary>
/// A command whose ExecuteCommand has no effect.
/// </summary>
public class EmptyCommand : ICommand
{
    public EmptyCommand()
    {

    }
    public void ExecuteCommand()
    {

    }
}
/// <summary>
/// 调用方法的命令
/// </summary>
public class ComCommand : ICommand
{
    /// <summary>
    /// ExecuteCommand calls this delegate directly. If the parameterless constructor is used and
    /// action is never set, it throws NullReferenceException.
    /// </summary>
    public System.Action action;
    public ObjBehaviour BehavType { get; set; }
    public ComCommand()
    {

    }
    public ComCommand(System.Action act)
    {
        this.action = act;
    }
    public void ExecuteCommand()
    {
        action();
    }
}



/// <summary>
/// 命令
/// </summary>
public class Command : ICommand, IUndoRedoCommand
{
    public DecorateItem Decitem { get; set; }
    public ObjBehaviour BehavType { get; set; }
    /// <summary>
    /// Handed to SetParam on undo. What it holds depends on BehavType and the subclass.
    /// </summary>
    public object undoparam;
    /// <summary>
    /// Handed to SetParam on redo. It pairs with undoparam.
    /// </summary>
    public object redoparam;
    public Command()
    {

    }
    public Command(ObjBehaviour behaType, DecorateItem decitem)
    {
        BehavType = behaType;
        Decitem = decitem;
    }
    /// <summary>
    /// The base version only writes a log line, and the base undo and redo do nothing. Subclasses
    /// override all three.
    /// </summary>
    public virtual void ExecuteCommand()
    {
        Debug.Log("new0");
    }
    public virtual void UnExecuteCommand()
    {

    }
    public virtual void ReExecuteCommand()
    {

    }
}
/// <summary>
/// 旋转物品
/// </summary>
public class RotateCommand : Command
{
    public string roomid;
    public string itemname;
    public RotateCommand()
    {

    }
    public RotateCommand(ObjBehaviour behaType, DecorateItem ditem, string roomid, object undoparam, object redoparam)
    {
        BehavType = behaType;
        Decitem = ditem;
        this.roomid = roomid;
        // Takes the item id from ditem, so ditem must not be null.
        this.itemname = ditem.itemid;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    public override void ExecuteCommand()
    {
        // Hands the behaviour to the item's BaseItemComponent, which does the actual rotation.
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().ExeBehaviour(BehavType);
    }
    public override void UnExecuteCommand()
    {
        // Finds the item again by id in the current plan instead of using the stored reference. It
        // then applies the undo parameter and runs the rotation again. If the id is no longer
        // found, the next line throws.
        Decitem = PlansManager.Instance.curplan.decoratemanager.FindAItem(itemname);
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().SetParam(BehavType, undoparam);
        ExecuteCommand();
    }
    public override void ReExecuteCommand()
    {
        Decitem = PlansManager.Instance.curplan.decoratemanager.FindAItem(itemname);
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().SetParam(BehavType, redoparam);
        ExecuteCommand();
    }
}

/// <summary>
/// 缩放物品
/// </summary>
public class ScaleCommand : Command
{
    public string roomid;
    public string itemname;
    public ScaleCommand()
    {

    }
    public ScaleCommand(ObjBehaviour behaType, string roomid, string itemname, object undoparam, object redoparam)
    {
        BehavType = behaType;
        // Finds the item when the command is built, so an unknown name leaves Decitem null and
        // ExecuteCommand will throw.
        this.Decitem = PlansManager.Instance.curplan.decoratemanager.FindAItem(itemname);
        this.roomid = roomid;
        this.itemname = itemname;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    public override void ExecuteCommand()
    {
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().ExeBehaviour(BehavType);
    }
    public override void UnExecuteCommand()
    {
        Decitem = PlansManager.Instance.curplan.decoratemanager.FindAItem(itemname);
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().SetParam(BehavType, undoparam);
        ExecuteCommand();
    }
    public override void ReExecuteCommand()
    {
        Decitem = PlansManager.Instance.curplan.decoratemanager.FindAItem(itemname);
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().SetParam(BehavType, redoparam);
        ExecuteCommand();
    }
}

/// <summary>
/// 平移物品
/// </summary>
public class TransCommand : Command
{
    private string itemname;
    private string roomid;

    public TransCommand(ObjBehaviour objbehaviour, string itemroomname, string itemname, object undoparam, object redoparam)
    {
        // This overload finds the item by name. The other overload takes the item directly.
        this.Decitem = PlansManager.Instance.curplan.decoratemanager.FindAItem(itemname);
        this.BehavType = objbehaviour;
        this.roomid = itemroomname;
        this.itemname = itemname;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    public TransCommand(ObjBehaviour objbehaviour, DecorateItem decitem, string itemroomname, string itemname, object undoparam, object redoparam)
    {
        this.Decitem = decitem;
        this.BehavType = objbehaviour;
        this.roomid = itemroomname;
        this.itemname = itemname;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    public override void ExecuteCommand()
    {
        // Only this method checks Decitem for null. Undo and redo use Decitem before reaching this
        // check.
        if (Decitem != null)
            this.Decitem.itemgameobj.GetComponent<BaseItemComponent>().ExeBehaviour(this.BehavType);
    }
    public override void UnExecuteCommand()
    {
        // The shared flag is set before SetParam and ExecuteCommand run.
        CommandManager.undoredo = 1;
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().SetParam(BehavType, undoparam);
        ExecuteCommand();
    }
    public override void ReExecuteCommand()
    {
        CommandManager.undoredo = 2;
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().SetParam(BehavType, redoparam);
        ExecuteCommand();
    }
}


/// <summary>
/// 从房间中移除物品
/// </summary>
public class RemoveItemCommand : Command
{
    public string roomid;
    public string itemname;
    public RemoveItemCommand()
    {

    }
    public RemoveItemCommand(ObjBehaviour behaType, string roomid, string itemname, object undoparam, object redoparam)
    {
        this.BehavType = behaType;
        this.Decitem = PlansManager.Instance.curplan.decoratemanager.FindAItem(itemname); 
        this.roomid = roomid;
        this.itemname = itemname;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    //从操作得来物品
    public RemoveItemCommand(ObjBehaviour behaType, string roomid, DecorateItem _decitem, object undoparam, object redoparam)
    {
        this.BehavType = behaType;
        this.Decitem = _decitem; 
        this.roomid = roomid;
        // Takes the item id from _decitem, so the item must not be null.
        this.itemname = Decitem.itemid;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    public override void ExecuteCommand()
    {
        // Calls the item's own ExeBehaviour, not its BaseItemComponent, so removal works through
        // the DecorateItem.
        if(Decitem!=null)
          Decitem.ExeBehaviour(BehavType);
    }
    public override void UnExecuteCommand()
    {
        Debug.Log(Decitem.itemid);
        // Undo builds the item again from its stored itempath, with the write flag set to true.
        // Redo removes it again through ExecuteCommand.
        Decitem.CreateItem(Decitem.itempath, true);
    }
    public override void ReExecuteCommand()
    {
        ExecuteCommand();
    }
}

/// <summary>
/// 从房间中复制物品
/// </summary>
public class CopyItemCommand : Command
{
    public string roomid;
    public string itemname;
    /// <summary>
    /// Starts at (100, 100, 100). Undo overwrites it with the copy's last position, if the copy can
    /// still be found.
    /// </summary>
    public Vector3 vpos = Vector3.one * 100;
    public CopyItemCommand()
    {

    }
    public CopyItemCommand(ObjBehaviour behaType, string roomid, string itemname, object undoparam, object redoparam)
    {
        BehavType = behaType;
        Decitem = PlansManager.Instance.curplan.decoratemanager.FindAItem(itemname);
        this.roomid = roomid;
        this.itemname = itemname;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    //从操作得来物品
    public CopyItemCommand(ObjBehaviour behaType, string roomid, DecorateItem _decitem, object undoparam, object redoparam)
    {
        this.BehavType = behaType;
        this.Decitem = _decitem; 
        this.roomid = roomid;
        this.itemname = Decitem.itemid;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    public override void ExecuteCommand()
    {
        // Stores this command on the component before the copy runs, so the component can reach
        // this command while it works.
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().curcommand = this;
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().ExeBehaviour(BehavType);
    }
    public override void UnExecuteCommand()
    {
        // Treats undoparam as the id of the copy. A value that is not a string throws
        // InvalidCastException. The lookup runs twice: once to test for null and once to read the
        // position.
        if (PlansManager.Instance.curplan.decoratemanager.FindAItem((string)undoparam) != null)
        {
            vpos = PlansManager.Instance.curplan.decoratemanager.FindAItem((string)undoparam).itemgameobj.transform.position;
        }
        // Removing by the copy's id undoes the copy. Redo runs ExecuteCommand again, which makes a
        // new copy.
        PlansManager.Instance.curplan.decoratemanager.RemoveAItem((string)undoparam);
    }
    public override void ReExecuteCommand()
    {
        ExecuteCommand();
    }
}
/// <summary>
///    在房间中添加物品
/// </summary>
public class CreateItemCommand : Command
{
    public string roomid;
    public string itemname;
    public bool write;
    public CreateItemCommand()
    {

    }
    public CreateItemCommand(ObjBehaviour behaType, DecorateItem decit, object undoparam, object redoparam,bool _write)
    {
        BehavType = behaType;
        this.Decitem = decit;  
        this.undoparam = undoparam;
        this.redoparam = redoparam;
        write = _write;
    }
    public override void ExecuteCommand()
    {
        // write is passed to CreateItem and is kept for redo, which runs this method again.
        Decitem.CreateItem(Decitem.itempath, write);
    }
    public override void UnExecuteCommand()
    {
        Debug.Log("undo");
        // Undo removes the created item through the item's Remove behaviour.
        Decitem.ExeBehaviour(ObjBehaviour.Remove);
    }
    public override void ReExecuteCommand()
    {
        ExecuteCommand();
    }
}


/// <summary>
/// 替换命令，加载完物品时加载
/// </summary>
public class ReplaceItem1Command : Command
{
    public string roomid;
    public string itemname;
    DecorateItem olditem;
    /// <summary>
    /// Scratch reference used only while swapping Decitem and olditem. It is set back to null
    /// afterwards.
    /// </summary>
    DecorateItem t;
    public ReplaceItem1Command()
    {

    }
    /// <summary>
    /// This overload leaves olditem null, so ExecuteCommand calls Replace with null.
    /// </summary>
    public ReplaceItem1Command(ObjBehaviour behaType, DecorateItem decit, object undoparam, object redoparam)
    {
        BehavType = behaType;
        this.Decitem = decit;  
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    public ReplaceItem1Command(ObjBehaviour behaType, DecorateItem decit, DecorateItem olddecit, object undoparam, object redoparam)
    {
        BehavType = behaType;
        this.Decitem = decit;
        this.olditem = olddecit;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    public override void ExecuteCommand()
    { 
        // Replaces olditem with Decitem.
        Decitem.Replace(olditem);
    }
    public override void UnExecuteCommand()
    {
        Debug.Log("undo");
        // Swaps the two items and replaces again. Example: built with Decitem N and olditem O,
        // Execute runs N.Replace(O). Undo swaps them and runs O.Replace(N). Redo swaps them back
        // and runs N.Replace(O) again.
        t = Decitem;
        Decitem = olditem;
        olditem = t;
        t = null;
        ExecuteCommand();
    }
    public override void ReExecuteCommand()
    {
        Debug.Log("redo");
        t = Decitem;
        Decitem = olditem;
        olditem = t;
        t = null;
        ExecuteCommand();
    }
}

/// <summary>
/// 镜像
/// </summary>
public class MirrorCommand : Command
{
    string itemname;
    string roomid;
    public MirrorCommand(ObjBehaviour objbehaviour, string itemroomname, string itemname, object undoparam, object redoparam)
    {
        this.BehavType = objbehaviour;
        this.Decitem = PlansManager.Instance.curplan.decoratemanager.FindAItem(itemname);
        this.roomid = itemroomname;
        this.itemname = itemname;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    public MirrorCommand(ObjBehaviour objbehaviour, string itemroomname, DecorateItem _decitem, object undoparam, object redoparam)
    {
        this.BehavType = objbehaviour;
        this.Decitem = _decitem; 
        this.roomid = itemroomname;
        this.itemname = Decitem.itemid;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }
    public override void ExecuteCommand()
    {
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().ExeBehaviour(this.BehavType);
    }
    public override void UnExecuteCommand()
    {
        // Follows the same pattern as RotateCommand: find the item by id, apply the undo
        // parameter, then mirror again.
        Decitem = PlansManager.Instance.curplan.decoratemanager.FindAItem(itemname);
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().SetParam(BehavType, undoparam);
        ExecuteCommand();
    }
    public override void ReExecuteCommand()
    {
        Decitem = PlansManager.Instance.curplan.decoratemanager.FindAItem(itemname);
        Decitem.itemgameobj.GetComponent<BaseItemComponent>().SetParam(BehavType, redoparam);
        ExecuteCommand();
    }
}

/// <summary>
/// 宏命令
/// </summary>
public class MacroCommand : Command
{
    public string roomid;
    public string itemname;

    /// <summary>
    /// Child commands. A null entry is skipped in every pass.
    /// </summary>
    public List<ICommand> Commands = new List<ICommand>();
    public MacroCommand()
    {

    }
    public MacroCommand(ICommand[] commands)
    {
        Commands.AddRange(commands);
    }
    public void AddCommand(ICommand command)
    {
        this.Commands.Add(command);
    }
    /// <summary>
    /// Runs the children in the order they were added. For [A, B, C] that is A, B, C.
    /// </summary>
    public override void ExecuteCommand()
    {
        foreach (ICommand command in Commands)
        {
            if (command != null)
                command.ExecuteCommand();
        }
    }
    /// <summary>
    /// Undoes the children in reverse order, so [A, B, C] undoes C, then B, then A. Each child is
    /// cast to Command, so a child that is only an ICommand, such as a ComCommand, throws
    /// InvalidCastException here.
    /// </summary>
    public override void UnExecuteCommand()
    {
        for (int i = Commands.Count - 1; i >= 0; i--)
        {
            if (Commands[i] != null)
                ((Command)Commands[i]).UnExecuteCommand();
        }
    }
    public override void ReExecuteCommand()
    {
        // Redo goes in insertion order, each child with its own redo parameter.
        foreach (ICommand command in Commands)
        {
            if (command != null)
                ((Command)command).ReExecuteCommand();
        }
    }
}
