// Stand-in for Unity's UnityEngine.GameObject: a named object in the scene with a Transform and components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeState = true;
        /// <summary>False for objects that Resources.Load built (assets): they run no lifecycle and Find does not see them.</summary>
        internal bool inScene = true;
        internal bool dontDestroyOnLoad;
        /// <summary>For a root object: the scene that SceneManager.LoadScene loaded it in; null in the start scene.</summary>
        internal string sceneName;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components) AddComponent(type);
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            Transform newTransform = new Transform();
            newTransform.owner = this;
            components.Add(newTransform);
            if (inScene) SceneObjects.Add(this);
        }

        public Transform transform { get { ThrowIfDestroyed(); return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return activeState; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeState) return false;
                Transform parent = transform.parentTransform;
                return parent == null || parent.owner.activeInHierarchy;
            }
        }

        /// <summary>True when the object is active in a scene, so its behaviours run.</summary>
        internal bool isLive { get { return inScene && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (activeState == value) return;
            bool wasLive = isLive;
            activeState = value;
            if (wasLive != isLive) PropagateLiveChange(isLive);
        }

        /// <summary>Tells the components of this object and of the active objects below it that they started or stopped running.</summary>
        internal void PropagateLiveChange(bool live)
        {
            foreach (Component component in components.ToArray())
                if (!component.destroyed) component.OnLiveChanged(live);
            foreach (Transform child in transform.children.ToArray())
                if (child.owner.activeState) child.owner.PropagateLiveChange(live);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            ThrowIfDestroyed();
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(transform)) return transform;
                return ReplaceTransform(componentType);
            }
            AddRequiredComponents(componentType);
            Component component = CreateComponent(componentType);
            component.owner = this;
            components.Add(component);
            if (component is BoxCollider box) box.FitToMesh();
            if (isLive) component.OnLiveChanged(true);
            return component;
        }

        internal static Component CreateComponent(Type componentType)
        {
            return (Component)Activator.CreateInstance(componentType, true);
        }

        private void AddRequiredComponents(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (required != null && GetComponent(required) == null) AddComponent(required);
        }

        /// <summary>Puts a Transform of a derived type (RectTransform) in place of the current one, keeping its place and values.</summary>
        private Transform ReplaceTransform(Type transformType)
        {
            Transform old = transform;
            Transform replacement = (Transform)CreateComponent(transformType);
            replacement.owner = this;
            replacement.TakePlaceOf(old);
            components[0] = replacement;
            old.destroyed = true;
            return replacement;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
                if (type.IsInstanceOfType(component)) return component;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return ComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return ComponentsInChildren(type, includeInactive).ToArray();
        }

        // As Unity's, the object it is called on is always searched; below it, a child that is itself inactive is left out
        // with what lies under it.
        private IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            foreach (Component component in components.ToArray())
                if (type.IsInstanceOfType(component)) yield return component;
            foreach (Transform child in transform.children.ToArray())
                if (includeInactive || child.owner.activeSelf)
                    foreach (Component component in child.owner.ComponentsInChildren(type, includeInactive))
                        yield return component;
        }

        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            for (Transform current = transform; current != null; current = current.parentTransform)
                if (includeInactive || current.owner.activeInHierarchy) found.AddRange(current.owner.GetComponents<T>());
            return found.ToArray();
        }


        /// <summary>A cube of side 1 around its origin, with a mesh, a renderer and a box collider, as Unity makes it.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject primitive = new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
            Mesh mesh = new Mesh { name = type.ToString() };
            mesh.vertices = new[]
            {
                new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, -0.5f), new Vector3(-0.5f, 0.5f, -0.5f),
                new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f), new Vector3(-0.5f, 0.5f, 0.5f)
            };
            mesh.triangles = new[] { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4, 3, 7, 6, 3, 6, 2, 0, 4, 7, 0, 7, 3, 1, 2, 6, 1, 6, 5 };
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            primitive.GetComponent<MeshFilter>().sharedMesh = mesh;
            return primitive;
        }

        /// <summary>Finds an active scene object by name, or by path ("Parent/Child", "/Root/Child") from an active first object.</summary>
        public static GameObject Find(string name)
        {
            // As Unity's path lookup, an empty segment (after a trailing '/') names no object; a leading '/' starts at the roots.
            string[] path = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            bool fromRoot = name.StartsWith("/");
            foreach (GameObject candidate in SceneObjects.All())
                if (MatchesPath(candidate.transform, path, fromRoot)) return candidate;
            return null;
        }

        // As Unity's path lookup, the path's first object must be active; the ones under it are found as Transform.Find
        // finds them, active or not.
        private static bool MatchesPath(Transform candidate, string[] path, bool fromRoot)
        {
            Transform current = candidate;
            Transform first = candidate;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (current == null || current.owner.name != path[i]) return false;
                first = current;
                current = current.parentTransform;
            }
            return first.owner.activeInHierarchy && (!fromRoot || current == null);
        }

        /// <summary>As in Unity, the whole hierarchy gets its OnDestroy calls before any of it counts as destroyed.</summary>
        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (isLive) PropagateLiveChange(false);
            CallOnDestroying();
            Release();
        }

        private void CallOnDestroying()
        {
            foreach (Transform child in transform.children.ToArray()) child.owner.CallOnDestroying();
            foreach (Component component in components.ToArray()) component.OnDestroying();
        }

        private void Release()
        {
            foreach (Transform child in transform.children.ToArray()) child.owner.Release();
            foreach (Component component in components.ToArray()) component.destroyed = true;
            transform.RemoveFromParent();
            SceneObjects.Remove(this);
            destroyed = true;
        }
    }
}
