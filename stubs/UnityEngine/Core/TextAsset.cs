// Stand-in for Unity's UnityEngine.TextAsset: a text file that Resources.Load reads.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] content;

        internal TextAsset(string name, byte[] content)
        {
            this.name = name;
            this.content = content;
        }

        public string text { get { return new UTF8Encoding(false).GetString(content).TrimStart('\uFEFF'); } }

        public byte[] bytes { get { return content; } }
    }
}
