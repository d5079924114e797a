// Stand-in for RockVR Video Capture's VideoCapturePro: the capture camera that encodes on the GPU; TipAction is called when the card cannot take the frame size asked for.
using System;

namespace RockVR.Video
{
    public class VideoCapturePro : VideoCaptureBase
    {
        public Action TipAction;
    }
}
