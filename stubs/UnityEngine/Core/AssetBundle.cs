// Stand-in for Unity's UnityEngine.AssetBundle, kept minimal. A headless engine can't read Unity's binary bundles: a
// bundle file here is a JSON file of asset descriptions in the format that Resources reads (see AssetDescription.cs):
//   {
//     "assets": {                                      the assets by their path, in the bundle's order
//       "Assets/Goods/Chair.prefab": { "components": [...], "children": [...] },     a GameObject (a prefab description)
//       "Assets/Goods/Oak.mat": { "type": "Material", "fields": { ... } }            any other asset (an asset description)
//     },
//     "scenes": {                                      a scene bundle: each scene's root objects (prefab descriptions)
//       "Assets/Rooms/SampleRoom.unity": [ { "name": "Room", ... } ]
//     }
//   }
// An asset is named after its file without the extension. LoadFromFile builds the assets; while the bundle is loaded,
// SceneManager.LoadScene finds its scenes by path or by name. A file that is no such JSON loads as null, with an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loadedBundles = new List<AssetBundle>();
        private readonly List<Object> assets = new List<Object>();
        private readonly Dictionary<string, string[]> scenes = new Dictionary<string, string[]>();

        private AssetBundle() { }

        public static AssetBundle LoadFromFile(string path)
        {
            AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path) };
            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    if (document.RootElement.TryGetProperty("assets", out JsonElement assets))
                        foreach (JsonProperty asset in assets.EnumerateObject()) bundle.assets.Add(BuildAsset(asset.Name, asset.Value.GetRawText()));
                    if (document.RootElement.TryGetProperty("scenes", out JsonElement scenes))
                        foreach (JsonProperty scene in scenes.EnumerateObject())
                            bundle.scenes.Add(scene.Name, scene.Value.EnumerateArray().Select(root => root.GetRawText()).ToArray());
                }
            }
            catch (Exception exception) when (exception is IOException || exception is JsonException || exception is InvalidOperationException)
            {
                Debug.LogError("Unable to read the asset bundle " + path + ": " + exception.Message);
                return null;
            }
            loadedBundles.Add(bundle);
            return bundle;
        }

        private static Object BuildAsset(string assetPath, string json)
        {
            string assetName = Path.GetFileNameWithoutExtension(assetPath);
            if (assetPath.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)) return AssetDescription.BuildPrefab(json, assetName);
            return AssetDescription.BuildAsset(json, assetName, typeof(Object));
        }

        public Object[] LoadAllAssets() { return assets.ToArray(); }

        public T[] LoadAllAssets<T>() where T : Object { return assets.OfType<T>().ToArray(); }

        public string[] GetAllScenePaths() { return scenes.Keys.ToArray(); }

        /// <summary>The bundle is gone; with unloadAllLoadedObjects its assets are destroyed too (copies made of them stay).</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            loadedBundles.Remove(this);
            if (unloadAllLoadedObjects)
                foreach (Object asset in assets) DestroyImmediate(asset, true);
            DestroyImmediate(this);
        }

        /// <summary>The root object descriptions of a scene in a loaded bundle, by the scene's path or name; null if none has it.</summary>
        internal static string[] FindScene(string sceneName)
        {
            foreach (AssetBundle bundle in loadedBundles)
                foreach (KeyValuePair<string, string[]> scene in bundle.scenes)
                    if (scene.Key == sceneName || Path.GetFileNameWithoutExtension(scene.Key) == sceneName) return scene.Value;
            return null;
        }
    }
}
