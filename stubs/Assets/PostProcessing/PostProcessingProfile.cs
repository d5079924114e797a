// Stand-in for Unity's Post Processing Stack (v1) PostProcessingProfile: the effect models that the files switch on and off.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject
    {
        public PostProcessingModel ambientOcclusion = new PostProcessingModel();
        public PostProcessingModel screenSpaceReflection = new PostProcessingModel();
        public PostProcessingModel antialiasing = new PostProcessingModel();
        public PostProcessingModel bloom = new PostProcessingModel();
        public PostProcessingModel colorGrading = new PostProcessingModel();
    }
}
