// Stand-in for Unity's UnityEngine.Input: the state that the host sets between frames.
//
// Host API: Input.SetKey(key, pressed), Input.SetMouseButton(button, pressed), Input.SetMousePosition(position),
// Input.SetAxis(name, value) ("Mouse X", "Mouse Y", "Mouse ScrollWheel"; the scroll wheel also gives mouseScrollDelta.y),
// Input.SetInputString(text) (characters typed during the next frame), Input.SetTouches(touches).
// What the host sets takes effect at the start of the next frame: GetKeyDown / GetMouseButtonDown are true during
// the first frame that sees a key or button pressed, GetKeyUp / GetMouseButtonUp during the first that sees it released.
// The typed characters last one frame; keys, buttons, axes and touches stay as set until the host changes them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysSet = new HashSet<KeyCode>();
        private static readonly bool[] buttonsSet = new bool[3];
        private static readonly Dictionary<string, float> axesSet = new Dictionary<string, float>();
        private static Vector3 mousePositionSet;
        private static string inputStringSet = string.Empty;
        private static Touch[] touchesSet = new Touch[0];

        private static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        private static bool[] buttonsHeld = new bool[3];
        private static bool[] buttonsBefore = new bool[3];
        private static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) keysSet.Add(key);
            else keysSet.Remove(key);
        }

        public static void SetMouseButton(int button, bool pressed) { buttonsSet[button] = pressed; }

        public static void SetMousePosition(Vector3 position) { mousePositionSet = position; }

        public static void SetAxis(string axisName, float value) { axesSet[axisName] = value; }

        public static void SetInputString(string typed) { inputStringSet = typed; }

        public static void SetTouches(params Touch[] touches) { touchesSet = touches; }

        internal static void BeginFrame()
        {
            keysBefore = keysHeld;
            keysHeld = new HashSet<KeyCode>(keysSet);
            buttonsBefore = buttonsHeld;
            buttonsHeld = (bool[])buttonsSet.Clone();
            axes = new Dictionary<string, float>(axesSet);
            mousePosition = mousePositionSet;
            inputString = inputStringSet;
            inputStringSet = string.Empty;
            touches = touchesSet;
        }

        public static Vector3 mousePosition { get; private set; }

        public static string inputString { get; private set; } = string.Empty;

        public static Touch[] touches { get; private set; } = new Touch[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static Vector2 mouseScrollDelta { get { return new Vector2(0f, GetAxis("Mouse ScrollWheel")); } }

        public static bool anyKey { get { return keysHeld.Count > 0 || buttonsHeld.Any(held => held); } }

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return keysHeld.Contains(key) && !keysBefore.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return !keysHeld.Contains(key) && keysBefore.Contains(key); }

        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }

        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

        /// <summary>Unity's key names: a letter ("p") or a named key ("left ctrl").</summary>
        private static KeyCode KeyFromName(string name)
        {
            if (name == "left ctrl") return KeyCode.LeftControl;
            if (name == "right ctrl") return KeyCode.RightControl;
            if (name.Length == 1 && Enum.TryParse(name.ToUpperInvariant(), out KeyCode letter)) return letter;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetMouseButton(int button) { return buttonsHeld[button]; }

        public static bool GetMouseButtonDown(int button) { return buttonsHeld[button] && !buttonsBefore[button]; }

        public static bool GetMouseButtonUp(int button) { return !buttonsHeld[button] && buttonsBefore[button]; }
    }
}
