// Stand-in for Unity's UnityEngine.HeaderAttribute: a heading above fields in the editor.
namespace UnityEngine
{
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }
}
