// The start: Unity's player would load the scene; this program makes the scene's objects from their descriptions
// (Resources/Scene), runs the engine stand-in's frame loop at 60 frames a second and takes typed commands in place of
// mouse and keyboard. After each command it prints the addresses that the application opened ([url] ...) and what
// the visible UI shows, then an empty line.
//   click PATH          clicks the object at PATH (as GameObject.Find takes it, e.g. UIRoot/UIForward/HomeLoginView(Clone)/Login/Button;
//                       where siblings share a name, NAME[N] is the Nth of them from 0, as the screen shows them; the rest of
//                       the line, so a name may hold spaces, as a dropdown's items "Item 0: TEXT")
//   type PATH TEXT      types TEXT into the input field at PATH
//   key KEY             presses and releases a key (a KeyCode name: Return, Escape, F11, ...)
//   frames N            runs N frames
//   file PATH           the next file dialog (FileBrowser) is answered with PATH, as a user picks it there
//   picture PATH        tells the size of the picture that the RawImage at PATH shows
//   mouse X Y           moves the mouse to the screen point X Y (pixels from the lower left corner)
//   point X Z           moves the mouse to the point X Z of the 2D plan, where the layout camera shows it
//   press [BUTTON]      presses a mouse button (0 left, the default, 1 right) where the mouse is
//   release [BUTTON]    releases it
//   chars TEXT          types TEXT as the keyboard's characters of the next frame (not into an input field)
//   cameras             tells where each enabled camera of the scene's views (tagged MainCamera) stands and which way it looks
//   file PATH           the next file dialog (FileBrowser) is answered with PATH, as a user picks it there
//   quit
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    public static void Main()
    {
        // As Unity's player, the data folder lies beside the program, and so do the helpers that the application starts.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_DATA_PATH")))
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", System.IO.Path.Combine(AppContext.BaseDirectory, "Player_Data"));
        // A desktop opens a folder that the application hands to the shell; where the machine has no opener, the stand-in does.
        Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH") + System.IO.Path.PathSeparator + System.IO.Path.Combine(AppContext.BaseDirectory, "Desktop"));
        // Unity's runtime carries the code pages (GB2312) that the friend search spells names with.
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        // As Unity's player, the scripts' assembly is loaded before the scene names its behaviours.
        Assembly.Load("Lanvafen");
        // As the host that catches a script's exception, the Player reports it on its error stream even while the
        // application has turned its own log off.
        EngineLoop.HostExceptionReport = exception => Console.Error.WriteLine("Exception: " + exception);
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
            Console.Write(answer + OpenedUrls() + Screen());
        }
    }

    static void LoadSceneObject(string name)
    {
        // A scene object wakes under its own name, as in a loaded scene: its scripts' Awake may look it up by that name.
        GameObject description = Resources.Load<GameObject>("Scene/" + name);
        bool active = description.activeSelf;
        description.SetActive(false);
        GameObject made = UnityEngine.Object.Instantiate(description);
        description.SetActive(active);
        made.name = name;
        made.SetActive(active);
    }

    /// <summary>Carries out one command and runs a frame after it; the answer is empty, or why the command did nothing.</summary>
    static string Run(string command)
    {
        string[] words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 1 || command == "press" || command == "release" || command == "cameras" ? words[0] : string.Empty;
        string answer = string.Empty;
        if (verb == "frames" && int.TryParse(words[1], out int count))
        {
            RunFrames(count);
            return answer;
        }
        if (verb == "file")
        {
            string path = command.Substring(verb.Length).Trim();
            FileBrowser.Answer = (title, filter, defaultName) => { FileBrowser.Answer = null; return path; };
            return answer;
        }
        if (verb == "picture")
        {
            Texture texture = Find(words[1])?.GetComponent<RawImage>()?.texture;
            return texture == null ? "no picture at " + words[1] + "\n" : words[1] + " shows " + texture.width + "x" + texture.height + "\n";
        }
        if (verb == "cameras")
        {
            foreach (Camera camera in UnityEngine.Object.FindObjectsOfType<Camera>())
                if (camera.CompareTag("MainCamera")) answer += "camera " + PathOf(camera.gameObject) + " at " + camera.transform.position + " looking " + camera.transform.forward + "\n";
            return answer;
        }
        if (verb == "key" && Enum.TryParse(words[1], out KeyCode key))
        {
            Input.SetKey(key, true);
            // As Unity's Input.inputString, Return comes as a character too.
            if (key == KeyCode.Return) Input.SetInputString("\n");
            RunFrames(1);
            Input.SetKey(key, false);
        }
        else if ((verb == "mouse" || verb == "point") && words.Length > 2 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
        {
            Vector3 position = new Vector3(x, y, 0);
            // The plan lies at the floor (y 0), which the layout camera looks down on.
            if (verb == "point") position = GameObject.Find("/Main/CameraControl/LayoutView").GetComponent<Camera>().WorldToScreenPoint(new Vector3(x, 0, y));
            Input.SetMousePosition(new Vector3(position.x, position.y, 0));
        }
        else if (verb == "press" || verb == "release")
        {
            Input.SetMouseButton(words.Length > 1 ? int.Parse(words[1]) : 0, verb == "press");
        }
        else if (verb == "chars")
        {
            Input.SetInputString(command.Substring(6));
        }
        else if (verb == "click" || verb == "type")
        {
            // A click's path is the rest of the line: a name may hold spaces, as a dropdown's items ("Item 0: TEXT").
            string path = verb == "click" ? command.Substring(verb.Length).Trim() : words[1];
            GameObject target = Find(path);
            if (target == null)
                answer = "no object " + path + "\n";
            else if (verb == "click" ? !EventSystem.current.Click(target) : !EventSystem.current.Type(target, words.Length > 2 ? words[2] : string.Empty))
                answer = "nothing took the " + verb + " at " + path + Over(EventSystem.current.ClickedObject) + "\n";
        }
        else
        {
            answer = "commands: click PATH | type PATH TEXT | key KEY | frames N | mouse X Y | point X Z | press [BUTTON] | release [BUTTON] | chars TEXT | file PATH | picture PATH | cameras | quit\n";
        }
        RunFrames(1);
        return answer;
    }

    /// <summary>GameObject.Find's path, where a segment NAME[N] is the Nth child of that name (from 0).</summary>
    static GameObject Find(string path)
    {
        Transform current = null;
        foreach (string part in path.Split('/'))
        {
            int bracket = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
            string name = bracket < 0 ? part : part.Substring(0, bracket);
            int index = bracket < 0 ? 0 : int.Parse(part.Substring(bracket + 1, part.Length - bracket - 2));
            if (current == null)
            {
                current = GameObject.Find("/" + name)?.transform;
                if (current == null) return null;
                continue;
            }
            Transform next = null;
            foreach (Transform child in current)
                if (child.name == name && index-- == 0) { next = child; break; }
            if (next == null) return null;
            current = next;
        }
        return current?.gameObject;
    }

    static int urlsShown;

    /// <summary>The addresses that Application.OpenURL was asked to open since the last screen, one a line.</summary>
    static string OpenedUrls()
    {
        StringBuilder urls = new StringBuilder();
        for (; urlsShown < EngineLoop.OpenedUrls.Count; urlsShown++) urls.AppendLine("[url] " + EngineLoop.OpenedUrls[urlsShown]);
        return urls.ToString();
    }

    static string Over(GameObject covering)
    {
        return covering == null ? string.Empty : ": " + PathOf(covering) + " is over it";
    }

    static string PathOf(GameObject target)
    {
        string path = target.name;
        for (Transform parent = target.transform.parent; parent != null; parent = parent.parent) path = parent.name + "/" + path;
        return path;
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
            int sameNamed = 0;
            for (int j = 0; j < i; j++) if (current.GetChild(j).name == child.name) sameNamed++;
            Describe(child, path + "/" + child.name + (sameNamed > 0 ? "[" + sameNamed + "]" : string.Empty), screen);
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
