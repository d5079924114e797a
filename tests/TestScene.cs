using UnityEngine;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The scene's objects that the application's code looks up, made from their descriptions (Resources/Scene) as
    /// the Player makes them. The engine stand-in has one scene for the process, so each test class opens it: what a
    /// class before has made stays, and Main is made again when a class before has left no live CameraControl.
    /// </summary>
    internal static class TestScene
    {
        public static void Open()
        {
            if (!GameObject.Find("/UIRoot"))
            {
                Make("UIRoot");
            }
            GameObject main = GameObject.Find("/Main");
            if (main && !CameraControl.Instance)
            {
                Object.DestroyImmediate(main);
            }
            foreach (string name in new[] { "Main", "2D", "Homes" })
            {
                if (!GameObject.Find("/" + name))
                {
                    Make(name);
                }
            }
        }

        private static void Make(string name)
        {
            GameObject description = Resources.Load<GameObject>("Scene/" + name);
            description.SetActive(false);
            GameObject made = Object.Instantiate(description);
            description.SetActive(true);
            made.name = name;
            made.SetActive(true);
        }
    }
}
