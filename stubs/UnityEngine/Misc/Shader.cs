// Stand-in for Unity's engine: UnityEngine.Shader; no shader is compiled, a shader is its name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>The shader of that name, one object per name.</summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader();
                shader.name = name;
                shaders[name] = shader;
            }
            return shader;
        }
    }
}
