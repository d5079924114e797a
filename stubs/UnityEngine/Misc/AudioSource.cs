// Stand-in for Unity's engine: UnityEngine.AudioSource; a headless engine plays no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
    }
}
