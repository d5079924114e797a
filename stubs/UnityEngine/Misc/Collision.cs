// Stand-in for Unity's engine: UnityEngine.Collision, what a collision message tells about the other collider.
namespace UnityEngine
{
    public class Collision
    {
        public Collider collider { get; internal set; }
    }
}
