// Stand-in for Unity's Instantiate: copies a GameObject hierarchy with its components as Unity's serializer does.
//
// A field is copied when Unity would serialize it: an instance field that is not readonly and not [NonSerialized], and,
// in the application's types, public or [SerializeField]. Every field of the stand-in's own types is copied, since they
// stand for Unity's serialized data, except delegates. References to objects of the copied hierarchy point at their
// copies; references to anything else are kept; arrays, lists and serializable classes are copied deeply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A field that holds null keeps null in the copy here, whereas Unity's serializer gives the
    /// copy an empty string, an empty array or list, or a new instance of a serializable class in
    /// its place.
    /// </summary>
    internal static class ObjectCopier
    {
        private const int MaximumDepth = 10;
        private static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            return Instantiate(original, parent, worldPositionStays, null, null);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<object, object> copies = new Dictionary<object, object>();
            if (sourceRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, copies, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject cloneRoot = CloneHierarchy(sourceRoot, copies);
            cloneRoot.name = sourceRoot.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in copies)
                if (pair.Key is Component component) CopyFields(component, pair.Value, copies, 0);
            cloneRoot.transform.PlaceClone(sourceRoot.transform, parent, worldPositionStays);
            if (position.HasValue) cloneRoot.transform.position = position.Value;
            if (rotation.HasValue) cloneRoot.transform.rotation = rotation.Value;
            EnterScene(cloneRoot);
            if (cloneRoot.isLive) cloneRoot.PropagateLiveChange(true);
            return (Object)copies[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> copies)
        {
            GameObject clone = new GameObject(source.name, false);
            clone.activeState = source.activeState;
            clone.tag = source.tag;
            clone.layer = source.layer;
            copies[source] = clone;
            copies[source.transform] = clone.AddComponent(source.transform.GetType());
            for (int i = 1; i < source.components.Count; i++)
            {
                Component component = GameObject.CreateComponent(source.components[i].GetType());
                component.owner = clone;
                clone.components.Add(component);
                copies[source.components[i]] = component;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform childClone = CloneHierarchy(child.owner, copies).transform;
                childClone.parentTransform = clone.transform;
                clone.transform.children.Add(childClone);
            }
            return clone;
        }

        internal static void EnterScene(GameObject gameObject)
        {
            gameObject.inScene = true;
            SceneObjects.Add(gameObject);
            foreach (Transform child in gameObject.transform.children) EnterScene(child.owner);
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> copies, int depth)
        {
            for (Type type = source.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                bool engineType = type.Assembly == engineAssembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || IsEngineState(field)) continue;
                    if (!engineType && !field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                    if (!engineType && (field.FieldType.IsInterface || field.FieldType == typeof(object))) continue;
                    if (TryCopyValue(field.GetValue(source), engineType, copies, depth, out object value)) field.SetValue(target, value);
                }
            }
        }

        /// <summary>The stand-in's own bookkeeping (owner, place in the hierarchy, lifecycle state) that a copy sets up itself.</summary>
        private static bool IsEngineState(FieldInfo field)
        {
            Type declaring = field.DeclaringType;
            return declaring == typeof(Component) || declaring == typeof(MonoBehaviour)
                || declaring == typeof(Transform) && (field.Name == nameof(Transform.parentTransform));
        }

        private static bool TryCopyValue(object value, bool engineType, Dictionary<object, object> copies, int depth, out object copy)
        {
            copy = value;
            if (value == null || value is string) return true;
            Type type = value.GetType();
            if (value is Object referenced)
            {
                if (copies.TryGetValue(referenced, out object mapped)) copy = mapped;
                return true;
            }
            if (value is Delegate) return false;
            if (type.IsValueType) return true;
            if (depth >= MaximumDepth) return false;
            // Arrays and lists found inside other arrays or lists are copied here as well, while
            // Unity's serializer does not store such nested collections and leaves those fields
            // out.
            if (value is Array array)
            {
                Array copiedArray = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopyValue(array.GetValue(i), engineType, copies, depth + 1, out object element)) copiedArray.SetValue(element, i);
                copy = copiedArray;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copiedList = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    if (TryCopyValue(item, engineType, copies, depth + 1, out object element)) copiedList.Add(element);
                copy = copiedList;
                return true;
            }
            bool systemType = type.Assembly == typeof(object).Assembly || type.Namespace != null && type.Namespace.StartsWith("System");
            if (systemType || !(engineType || type.IsDefined(typeof(SerializableAttribute), false)) || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return engineType;
            copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, copies, depth + 1);
            return true;
        }
    }
}
