// Stand-in for RockVR Video Capture's VideoCaptureBase: the settings of one capture camera and its state. The headless engine renders no frames, so no video file is written.
using UnityEngine;

namespace RockVR.Video
{
    public class VideoCaptureBase : MonoBehaviour
    {
        public enum FormatType
        {
            NORMAL,
            PANORAMA
        }

        public enum PanoramaProjectionType
        {
            EQUIRECTANGULAR
        }

        public enum FrameSizeType
        {
            _1920x1080,
            _2048x1080,
            _3840x2160,
            _7680x4320
        }

        public FormatType format;
        public PanoramaProjectionType panoramaProjection;
        public FrameSizeType frameSize;
        /// <summary>Folder for this camera's video; empty for PathConfig.SaveFolder.</summary>
        public string customPathFolder = "";
        public VideoCaptureCtrlBase.StatusType status;
    }
}
