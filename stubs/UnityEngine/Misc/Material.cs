// Stand-in for Unity's engine: UnityEngine.Material, a shader and the property values set on it, kept by name; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();
        private List<string> keywords = new List<string>();

        /// <summary>For assets that Resources builds and copies that Instantiate makes.</summary>
        internal Material() { }

        /// <summary>A material of the shader; its main colour starts white, the default that Unity's shaders declare for _Color.</summary>
        public Material(Shader shader)
        {
            this.shader = shader;
            SetColor("_Color", Color.white);
        }

        /// <summary>A copy of the material: its shader, name, property values and keywords.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
            keywords = new List<string>(source.keywords);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public bool HasProperty(string name) { return properties.ContainsKey(name); }

        public void SetColor(string name, Color value) { properties[name] = value; }

        public Color GetColor(string name) { return Get(name, new Color(0f, 0f, 0f, 0f)); }

        public void SetFloat(string name, float value) { properties[name] = value; }

        public float GetFloat(string name) { return Get(name, 0f); }

        public void SetInt(string name, int value) { properties[name] = (float)value; }

        public void SetVector(string name, Vector4 value) { properties[name] = value; }

        public void SetFloatArray(string name, float[] values) { properties[name] = (float[])values.Clone(); }

        public void SetVectorArray(string name, Vector4[] values) { properties[name] = (Vector4[])values.Clone(); }

        public void SetTexture(string name, Texture value) { properties[name] = value; }

        public Texture GetTexture(string name) { return Get<Texture>(name, null); }

        public void SetTextureScale(string name, Vector2 value) { properties[name + "_Scale"] = value; }

        public Vector2 GetTextureScale(string name) { return Get(name + "_Scale", new Vector2(1f, 1f)); }

        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_Offset"] = value; }

        public Vector2 GetTextureOffset(string name) { return Get(name + "_Offset", new Vector2(0f, 0f)); }

        public void EnableKeyword(string keyword)
        {
            if (!keywords.Contains(keyword)) keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }

        /// <summary>Takes the property values and keywords of another material; the shader stays.</summary>
        public void CopyPropertiesFromMaterial(Material source)
        {
            properties = new Dictionary<string, object>(source.properties);
            keywords = new List<string>(source.keywords);
        }

        /// <summary>No shader source is loaded, so no shader declares a tag.</summary>
        public string GetTag(string tag, bool searchFallbacks) { return string.Empty; }

        /// <summary>Nothing is drawn, so a pass is always ready.</summary>
        public bool SetPass(int pass) { return true; }

        private T Get<T>(string name, T fallback)
        {
            return properties.TryGetValue(name, out object value) && value is T typed ? typed : fallback;
        }
    }
}
