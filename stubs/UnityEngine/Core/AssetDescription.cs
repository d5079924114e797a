// Stand-in for Unity's asset import: builds the objects that Resources.Load returns from plain JSON descriptions.
//
// A prefab (NAME.prefab.json) describes one GameObject and, in "children", the ones under it:
//   {
//     "name": "HomeLoginView",                   optional; the root defaults to the file's name
//     "active": true,                             optional, default true
//     "layer": 5,                                 optional, a number or a layer name
//     "tag": "Untagged",                          optional
//     "components": [                             in order; the Transform is always there
//       { "type": "RectTransform", "fields": { "sizeDelta": [400, 300] } },
//       { "type": "UnityEngine.UI.Text", "enabled": true, "fields": { "text": "Sign in" } },
//       { "type": "HomeLoginView", "fields": { "loginButton": { "ref": "Panel/Login" } } }
//     ],
//     "children": [ { "name": "Panel", ... } ]
//   }
// A component may also name "contextMenu": ["auto populate widgets"]: once every field of the prefab is set, the
// methods that carry [ContextMenu] with those names run, as the editor runs them before the prefab is saved.
// A component type is named by its full name or its plain name. "fields" sets fields or properties (public or not)
// by name. A value is a number, string (an enum by name), boolean or null; an array for an array or List, or for a
// struct whose fields take the numbers in their order (a Vector3 [x, y, z], a Color [r, g, b, a]); an object for a
// class or struct by field names; {"ref": "Path/From/Root"} for the GameObject there or its component of the field's
// type ("" is the root; "component" names another type); {"resource": "Asset/Path"} for Resources.Load of that path.
// An asset (NAME.asset.json) is {"type": "TypeName", "fields": {...}} with the same values, its type made with new(),
// or with the constructor that takes "arguments" when given: {"type": "Texture2D", "arguments": [64, 64]}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetDescription
    {
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        internal static GameObject BuildPrefab(string json, string assetName)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                List<KeyValuePair<Component, JsonElement>> fieldsToSet = new List<KeyValuePair<Component, JsonElement>>();
                GameObject prefab = BuildObject(document.RootElement, assetName, fieldsToSet);
                foreach (KeyValuePair<Component, JsonElement> pending in fieldsToSet)
                {
                    if (pending.Value.TryGetProperty("fields", out JsonElement fields)) SetMembers(pending.Key, fields, prefab);
                }
                foreach (KeyValuePair<Component, JsonElement> pending in fieldsToSet)
                {
                    if (pending.Value.TryGetProperty("contextMenu", out JsonElement menuItems))
                        foreach (JsonElement menuItem in menuItems.EnumerateArray()) RunContextMenu(pending.Key, menuItem.GetString());
                }
                return prefab;
            }
        }

        internal static Object BuildAsset(string json, string assetName, Type requestedType)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                JsonElement description = document.RootElement;
                Type type = description.TryGetProperty("type", out JsonElement typeName) ? FindType(typeName.GetString(), typeof(Object)) : requestedType;
                Object asset = description.TryGetProperty("arguments", out JsonElement arguments) ? Construct(type, arguments) : (Object)Activator.CreateInstance(type, true);
                asset.name = assetName;
                if (description.TryGetProperty("fields", out JsonElement fields)) SetMembers(asset, fields, null);
                return asset;
            }
        }

        /// <summary>Makes an asset with the first constructor that takes as many arguments as the description gives.</summary>
        private static Object Construct(Type type, JsonElement arguments)
        {
            JsonElement[] values = arguments.EnumerateArray().ToArray();
            ConstructorInfo constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(candidate => candidate.GetParameters().Length == values.Length);
            if (constructor == null) throw new UnityException(type.Name + " has no constructor of " + values.Length + " arguments");
            ParameterInfo[] parameters = constructor.GetParameters();
            return (Object)constructor.Invoke(values.Select((value, i) => ConvertValue(value, parameters[i].ParameterType, null)).ToArray());
        }

        private static GameObject BuildObject(JsonElement description, string defaultName, List<KeyValuePair<Component, JsonElement>> fieldsToSet)
        {
            GameObject gameObject = new GameObject(description.TryGetProperty("name", out JsonElement name) ? name.GetString() : defaultName, false);
            if (description.TryGetProperty("active", out JsonElement active)) gameObject.activeState = active.GetBoolean();
            if (description.TryGetProperty("tag", out JsonElement tag)) gameObject.tag = tag.GetString();
            if (description.TryGetProperty("layer", out JsonElement layer))
                gameObject.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            HashSet<Component> described = new HashSet<Component>();
            if (description.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement componentDescription in components.EnumerateArray())
                {
                    Type type = FindType(componentDescription.GetProperty("type").GetString(), typeof(Component));
                    // A component that RequireComponent already added is the one the description means.
                    Component component = gameObject.components.FirstOrDefault(existing => existing.GetType() == type && !described.Contains(existing))
                        ?? gameObject.AddComponent(type);
                    described.Add(component);
                    if (componentDescription.TryGetProperty("enabled", out JsonElement enabled)) ((Behaviour)component).enabledState = enabled.GetBoolean();
                    fieldsToSet.Add(new KeyValuePair<Component, JsonElement>(component, componentDescription));
                }
            }
            if (description.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement childDescription in children.EnumerateArray())
                    BuildObject(childDescription, "GameObject", fieldsToSet).transform.SetParent(gameObject.transform, false);
            return gameObject;
        }

        /// <summary>Runs the method that a [ContextMenu] entry of that name calls, as the editor does before saving a prefab.</summary>
        private static void RunContextMenu(Component component, string itemName)
        {
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(InstanceMembers).FirstOrDefault(candidate => candidate.GetCustomAttributes<ContextMenu>().Any(menu => menu.menuItem == itemName));
                if (method == null) continue;
                method.Invoke(component, null);
                return;
            }
            throw new UnityException(component.GetType().Name + " has no context menu entry " + itemName);
        }

        private static Type FindType(string typeName, Type baseType)
        {
            lock (typesByName)
            {
                string key = baseType.FullName + ":" + typeName;
                if (typesByName.TryGetValue(key, out Type cached)) return cached;
                Type[] candidates = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(assembly => { try { return assembly.GetTypes(); } catch (ReflectionTypeLoadException exception) { return exception.Types.Where(type => type != null).ToArray(); } })
                    .Where(type => baseType.IsAssignableFrom(type) && (type.FullName == typeName || type.Name == typeName))
                    .ToArray();
                Type found = candidates.FirstOrDefault(type => type.FullName == typeName) ?? (candidates.Length == 1 ? candidates[0] : null);
                if (found == null)
                    throw new UnityException(candidates.Length == 0 ? "No type named " + typeName : "Several types named " + typeName + ": give the full name");
                typesByName[key] = found;
                return found;
            }
        }

        private static void SetMembers(object target, JsonElement fields, GameObject prefabRoot)
        {
            foreach (JsonProperty property in fields.EnumerateObject())
            {
                bool set = false;
                for (Type type = target.GetType(); type != null && !set; type = type.BaseType)
                {
                    FieldInfo field = type.GetField(property.Name, InstanceMembers);
                    if (field != null)
                    {
                        field.SetValue(target, ConvertValue(property.Value, field.FieldType, prefabRoot));
                        set = true;
                        continue;
                    }
                    PropertyInfo member = type.GetProperty(property.Name, InstanceMembers);
                    if (member != null && member.CanWrite)
                    {
                        member.SetValue(target, ConvertValue(property.Value, member.PropertyType, prefabRoot));
                        set = true;
                    }
                }
                if (!set) throw new UnityException(target.GetType().Name + " has no field or property " + property.Name);
            }
        }

        private static object ConvertValue(JsonElement value, Type type, GameObject prefabRoot)
        {
            switch (value.ValueKind)
            {
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.String:
                    if (type.IsEnum) return Enum.Parse(type, value.GetString());
                    if (type == typeof(string) || type == typeof(object)) return value.GetString();
                    return Convert.ChangeType(value.GetString(), type, CultureInfo.InvariantCulture);
                case JsonValueKind.Number:
                    if (type.IsEnum) return Enum.ToObject(type, value.GetInt64());
                    if (type == typeof(string)) return value.GetRawText();
                    return Convert.ChangeType(value.GetDouble(), type, CultureInfo.InvariantCulture);
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return value.GetBoolean();
                case JsonValueKind.Array:
                    return ConvertArray(value, type, prefabRoot);
                default:
                    if (value.TryGetProperty("ref", out JsonElement path)) return Reference(path.GetString(), value, type, prefabRoot);
                    if (value.TryGetProperty("resource", out JsonElement resource)) return Resources.Load(resource.GetString(), type);
                    object instance = Activator.CreateInstance(type, true);
                    SetMembers(instance, value, prefabRoot);
                    return instance;
            }
        }

        private static object ConvertArray(JsonElement value, Type type, GameObject prefabRoot)
        {
            JsonElement[] items = value.EnumerateArray().ToArray();
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(ConvertValue(items[i], type.GetElementType(), prefabRoot), i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in items) list.Add(ConvertValue(item, type.GetGenericArguments()[0], prefabRoot));
                return list;
            }
            // A struct given by its numbers: Vector3 [x, y, z], Color [r, g, b, a], Rect [x, y, width, height].
            object structure = Activator.CreateInstance(type);
            FieldInfo[] fields = type.GetFields(InstanceMembers);
            for (int i = 0; i < items.Length && i < fields.Length; i++) fields[i].SetValue(structure, ConvertValue(items[i], fields[i].FieldType, prefabRoot));
            return structure;
        }

        private static object Reference(string path, JsonElement value, Type type, GameObject prefabRoot)
        {
            Transform target = string.IsNullOrEmpty(path) ? prefabRoot.transform : prefabRoot.transform.Find(path);
            if (target == null) throw new UnityException("No object at " + path + " in prefab " + prefabRoot.name);
            Type wanted = value.TryGetProperty("component", out JsonElement component) ? FindType(component.GetString(), typeof(Component)) : type;
            if (wanted == typeof(GameObject) || wanted == typeof(Object)) return target.gameObject;
            return target.gameObject.GetComponent(wanted);
        }
    }
}
