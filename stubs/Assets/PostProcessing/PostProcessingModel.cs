// Stand-in for Unity's Post Processing Stack (v1) PostProcessingModel: one effect of a profile, on or off.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingModel
    {
        public bool enabled;
    }
}
