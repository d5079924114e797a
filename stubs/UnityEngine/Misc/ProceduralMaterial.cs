// Stand-in for Unity's engine: UnityEngine.ProceduralMaterial, a Substance material; here a Material like any other.
namespace UnityEngine
{
    public sealed class ProceduralMaterial : Material
    {
        private ProceduralMaterial() { }
    }
}
