// The start: Unity's player would load the scene; this program makes the scene's objects from their descriptions
// (Resources/Scene), runs the engine stand-in's frame loop at 60 frames a second and takes typed commands in place of
// mouse and keyboard. After each command it prints what the visible UI shows, then an empty line.
//   click PATH          clicks the object at PATH (as GameObject.Find takes it, e.g. UIRoot/UIForward/HomeLoginView(Clone)/Login/Button)
//   type PATH TEXT      types TEXT into the input field at PATH
//   key KEY             presses and releases a key (a KeyCode name: Return, Escape, F11, ...)
//   frames N            runs N frames
//   answer PATH         answers the next file dialog with PATH (FileBrowser.Answer), once
//   quit
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    public static void Main()
    {
        // As Unity's player, the scripts' assembly is loaded before the scene names its behaviours.
        Assembly.Load("Lanvafen");
        // StorageHelper wakes first, as Unity's script execution order has it: the other scripts read local data with its Key
        // from their Awake on. UIManager looks up UIRoot when Driver wakes, so the UI comes next.
        LoadSceneObject("StorageHelper");
        LoadSceneObject("UIRoot");
        LoadSceneObject("Main");
        LoadSceneObject("2D");
        LoadSceneObject("Homes");
        LoadSceneObject("Driver");
        RunFrames(1);
        Console.Write(Screen());
        string command;
        while (!EngineLoop.QuitRequested && (command = Console.ReadLine()) != null && command.Trim() != "quit")
        {
            string answer = string.Empty;
            try
            {
                answer = Run(command.Trim());
            }
            catch (Exception exception)
            {
                // As Unity's input handling does, a script's exception is logged and the session goes on.
                UnityEngine.Debug.LogException(exception);
            }
            Console.Write(answer + Screen());
        }
    }

    static void LoadSceneObject(string name)
    {
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scene/" + name)).name = name;
    }

    /// <summary>Carries out one command and runs a frame after it; the answer is empty, or why the command did nothing.</summary>
    static string Run(string command)
    {
        string[] words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 1 ? words[0] : string.Empty;
        string answer = string.Empty;
        if (verb == "frames" && int.TryParse(words[1], out int count))
        {
            RunFrames(count);
            return answer;
        }
        if (verb == "answer")
        {
            string path = command.Substring(command.IndexOf(' ') + 1);
            FileBrowser.Answer = (title, filter, defaultName) =>
            {
                FileBrowser.Answer = null;
                return path;
            };
            return answer;
        }
        if (verb == "key" && Enum.TryParse(words[1], out KeyCode key))
        {
            Input.SetKey(key, true);
            RunFrames(1);
            Input.SetKey(key, false);
        }
        else if (verb == "click" || verb == "type")
        {
            GameObject target = GameObject.Find(words[1]);
            if (target == null)
                answer = "no object " + words[1] + "\n";
            else if (verb == "click" ? !EventSystem.current.Click(target) : !EventSystem.current.Type(target, words.Length > 2 ? words[2] : string.Empty))
                answer = "nothing took the " + verb + " at " + words[1] + Over(EventSystem.current.ClickedObject) + "\n";
        }
        else
        {
            answer = "commands: click PATH | type PATH TEXT | key KEY | frames N | answer PATH | quit\n";
        }
        RunFrames(1);
        return answer;
    }

    static string Over(GameObject covering)
    {
        if (covering == null) return string.Empty;
        string path = covering.name;
        for (Transform parent = covering.transform.parent; parent != null; parent = parent.parent) path = parent.name + "/" + path;
        return ": " + path + " is over it";
    }

    static void RunFrames(int count)
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (int i = 1; i <= count && !EngineLoop.QuitRequested; i++)
        {
            EngineLoop.RunFrame();
            int due = (int)(i * EngineLoop.FrameSeconds * 1000) - (int)clock.ElapsedMilliseconds;
            if (due > 0) Thread.Sleep(due);
        }
    }

    /// <summary>The active texts, input fields and buttons under UIRoot, in hierarchy order, one a line.</summary>
    static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        GameObject uiRoot = GameObject.Find("/UIRoot");
        if (uiRoot != null) Describe(uiRoot.transform, "UIRoot", screen);
        return screen.AppendLine().ToString();
    }

    static void Describe(Transform current, string path, StringBuilder screen)
    {
        if (!current.gameObject.activeInHierarchy) return;
        Button button = current.GetComponent<Button>();
        InputField inputField = current.GetComponent<InputField>();
        Text text = current.GetComponent<Text>();
        if (button != null && button.enabled)
        {
            screen.AppendLine("[button] " + path + " " + Quote(Labels(current)));
            return;
        }
        if (inputField != null && inputField.enabled)
        {
            string shown = inputField.contentType == InputField.ContentType.Password ? new string('*', inputField.text.Length) : inputField.text;
            Text hint = inputField.placeholder as Text;
            screen.AppendLine("[input] " + path + " " + Quote(shown) + (shown.Length == 0 && hint != null ? " (" + hint.text + ")" : string.Empty));
            return;
        }
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
        {
            screen.AppendLine(path + " " + Quote(text.text));
        }
        for (int i = 0; i < current.childCount; i++)
        {
            Transform child = current.GetChild(i);
            Describe(child, path + "/" + child.name, screen);
        }
    }

    static string Labels(Transform button)
    {
        List<string> labels = new List<string>();
        foreach (Text label in button.GetComponentsInChildren<Text>())
            if (label.enabled && !string.IsNullOrEmpty(label.text)) labels.Add(label.text);
        return string.Join(" / ", labels);
    }

    static string Quote(string shown)
    {
        return "\"" + shown.Replace("\n", "\\n") + "\"";
    }
}
