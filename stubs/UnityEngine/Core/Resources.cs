// Stand-in for Unity's UnityEngine.Resources: assets loaded by path from the Resources folder.
//
// Host setting: Resources.RootFolder. When the host leaves it empty: the environment variable UNITY_RESOURCES_PATH,
// else the first folder "001_Lanvafen/Resources" found from the working directory (or the program's folder) upward.
// An asset path names a file without its extension, relative to that folder ("NewUI/Prefabs/HomeLoginView"):
//   NAME.prefab.json   a GameObject hierarchy (the format is described in AssetDescription.cs);
//   NAME.asset.json    a ScriptableObject or other asset: {"type": "ProductSetting", "fields": {...}};
//   NAME.txt / .json / .xml / .bytes / .csv / .html / .yaml   a TextAsset.
// A path written with backslashes loads as with slashes. A path loads the same object each time. LoadAll loads every asset in the folder and its subfolders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private const string PrefabExtension = ".prefab.json";
        private const string AssetExtension = ".asset.json";
        private static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static string RootFolder { get; set; }

        private static string Root
        {
            get
            {
                if (!string.IsNullOrEmpty(RootFolder)) return RootFolder;
                string setting = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                if (!string.IsNullOrEmpty(setting)) return setting;
                return FindUpward(Directory.GetCurrentDirectory()) ?? FindUpward(AppContext.BaseDirectory);
            }
        }

        private static string FindUpward(string start)
        {
            for (DirectoryInfo directory = new DirectoryInfo(start); directory != null; directory = directory.Parent)
            {
                string candidate = Path.Combine(directory.FullName, "001_Lanvafen", "Resources");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/');
            string root = Root;
            if (root == null) return null;
            string folder = Path.GetDirectoryName(Path.Combine(root, path));
            if (!Directory.Exists(folder)) return null;
            string assetName = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(folder).OrderBy(file => file, StringComparer.Ordinal))
            {
                if (AssetName(file) != assetName) continue;
                Object asset = LoadFile(file, systemTypeInstance);
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/');
            string root = Root;
            string folder = root == null ? null : Path.Combine(root, path);
            if (folder == null || !Directory.Exists(folder))
            {
                Object single = Load(path, systemTypeInstance);
                return single == null ? new Object[0] : new[] { single };
            }
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .OrderBy(file => file, StringComparer.Ordinal)
                .Where(file => AssetName(file) != null)
                .Select(file => LoadFile(file, systemTypeInstance))
                .Where(systemTypeInstance.IsInstanceOfType)
                .ToArray();
        }

        /// <summary>Loaded assets stay loaded: the headless engine holds no memory worth giving back.</summary>
        public static void UnloadUnusedAssets() { }

        /// <summary>The asset name of a file Resources can load (its name without the extension), else null.</summary>
        private static string AssetName(string file)
        {
            string fileName = Path.GetFileName(file);
            foreach (string extension in new[] { PrefabExtension, AssetExtension }.Concat(textExtensions))
                if (fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase)) return fileName.Substring(0, fileName.Length - extension.Length);
            return null;
        }

        private static Object LoadFile(string file, Type requestedType)
        {
            lock (loaded)
            {
                if (loaded.TryGetValue(file, out Object cached) && cached) return cached;
                string assetName = AssetName(file);
                Object asset;
                if (file.EndsWith(PrefabExtension, StringComparison.OrdinalIgnoreCase))
                    asset = AssetDescription.BuildPrefab(File.ReadAllText(file), assetName);
                else if (file.EndsWith(AssetExtension, StringComparison.OrdinalIgnoreCase))
                    asset = AssetDescription.BuildAsset(File.ReadAllText(file), assetName, requestedType);
                else
                    asset = new TextAsset(assetName, File.ReadAllBytes(file));
                loaded[file] = asset;
                return asset;
            }
        }
    }
}
