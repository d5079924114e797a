using UnityEngine;
using System.Collections;
using WELDAREX.Extand;
using System.Collections.Generic;

/// <summary>
/// Undo moves a command from the undo stack to the redo stack, and redo moves it back.
/// </summary>
public class CommandManager  {

    public static int undoredo = 0;
    public List<ICommand> commands = new List<ICommand>();
    Stack<Command> UndoCommands = new Stack<Command>();
    Stack<Command> RedoCommands = new Stack<Command>();
   
    public CommandManager() {
	}
    public void ExeBehavious()
    {
        // Runs pending commands newest first and removes each one after it runs.
        for (int i = commands.Count - 1; i >= 0; i--)
        {
            commands[i].ExecuteCommand();
            commands.RemoveAt(i); 
        }
    }
    public void ExeBehavious(Command com)
    {
        // Clearing first means only this command runs; commands queued earlier are dropped without
        // running.
        commands.Clear();
        AddCommand(com);
        ExeBehavious();
    }
    public void ActiveBehavious(Command command)
    {
        // The command goes on the undo stack only after it has run.
        ExeBehavious(command);
        OnPush(command);
    }
    public void OnPush(Command command)
    {
        UndoCommands.Push(command);
    }
    internal  void OnUndo()
    {
        // Nothing happens when the stack is empty.
        if (UndoCommands.Count == 0)
            return;
        Command command = UndoCommands.Pop();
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
    /// Returns null for None, Replace, Create and unknown values. Remove, Mirror and Copy take the
    /// room name before the item, while Rotate and Trans take the item first.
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
