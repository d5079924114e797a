// Stand-in for Unity's scene bookkeeping: every GameObject that lives in the loaded scene, in creation order.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class SceneObjects
    {
        private static readonly List<GameObject> objects = new List<GameObject>();

        internal static void Add(GameObject gameObject) { objects.Add(gameObject); }

        internal static void Remove(GameObject gameObject) { objects.Remove(gameObject); }

        internal static GameObject[] All() { return objects.ToArray(); }

        internal static GameObject[] Roots() { return objects.Where(gameObject => gameObject.transform.parentTransform == null).ToArray(); }

        internal static int RootIndex(GameObject gameObject) { return System.Array.IndexOf(Roots(), gameObject); }
    }
}
