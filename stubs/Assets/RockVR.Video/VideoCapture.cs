// Stand-in for RockVR Video Capture's VideoCapture: the capture camera that encodes on the CPU.
namespace RockVR.Video
{
    public class VideoCapture : VideoCaptureBase
    {
    }
}
