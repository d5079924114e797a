// Stand-in for Unity's UnityEngine.Object: names, identity, destruction at the end of the frame, Instantiate as a deep copy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;
        private string objectName = string.Empty;
        internal bool destroyed;

        /// <summary>A component's name is its GameObject's.</summary>
        public string name
        {
            get
            {
                ThrowIfDestroyed();
                return this is Component component && component.owner != null ? component.owner.name : objectName;
            }
            set
            {
                ThrowIfDestroyed();
                if (this is Component component && component.owner != null) component.owner.name = value;
                else objectName = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return instanceId; }

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode() { return instanceId; }

        public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        internal void ThrowIfDestroyed()
        {
            if (destroyed) throw new UnityException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        /// <summary>Destroys at the end of the current frame (or after t seconds).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj == null) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (gameObject != null) gameObject.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject gameObject in SceneObjects.All())
            {
                if (!gameObject.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(gameObject);
                foreach (Component component in gameObject.components)
                    if (type.IsInstanceOfType(component) && (!(component is Behaviour behaviour) || behaviour.enabled)) found.Add(component);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)ObjectCopier.Instantiate(original, null, false); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)ObjectCopier.Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)ObjectCopier.Instantiate(original, parent, worldPositionStays); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)ObjectCopier.Instantiate(original, null, false, position, rotation); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return ObjectCopier.Instantiate(original, null, false, position, rotation); }

        public static Object Instantiate(Object original) { return ObjectCopier.Instantiate(original, null, false); }

        public static Object Instantiate(Object original, Transform parent) { return ObjectCopier.Instantiate(original, parent, false); }
    }
}
