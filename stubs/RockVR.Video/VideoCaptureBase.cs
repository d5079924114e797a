// Stand-in for RockVR Video Capture's VideoCaptureBase: the settings of one capture camera and its state. The headless
// engine draws no picture, so while the capture runs each frame that the camera is given goes into the video file in its
// folder as a line (its number, time, and the camera's position and rotation) under the frame size; the file is closed when
// the capture stops.
using System;
using System.IO;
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

        private StreamWriter video;
        private int frames;

        internal void Begin()
        {
            string folder = string.IsNullOrEmpty(customPathFolder) ? PathConfig.SaveFolder : customPathFolder;
            if (folder != "") Directory.CreateDirectory(folder);
            video = File.CreateText(Path.Combine(folder, "video_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".txt"));
            video.WriteLine("size " + frameSize.ToString().TrimStart('_') + " format " + format);
            frames = 0;
        }

        internal void End()
        {
            video?.Dispose();
            video = null;
        }

        private void LateUpdate()
        {
            if (video == null) return;
            video.WriteLine("frame " + frames++ + " time " + Time.time + " position " + transform.position + " rotation " + transform.eulerAngles);
        }

        private void OnDestroy()
        {
            End();
        }
    }
}
