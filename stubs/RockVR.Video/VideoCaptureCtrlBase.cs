// Stand-in for RockVR Video Capture's VideoCaptureCtrlBase: starts and stops the capture cameras below it, each writing its
// own video file. The newest one made is the instance.
using UnityEngine;

namespace RockVR.Video
{
    public class VideoCaptureCtrlBase : MonoBehaviour
    {
        public enum StatusType
        {
            NOT_START,
            STARTED,
            FINISH
        }

        public static VideoCaptureCtrlBase instance;

        public StatusType status;

        private void Awake()
        {
            instance = this;
        }

        public void StartCapture()
        {
            foreach (VideoCaptureBase capture in GetComponentsInChildren<VideoCaptureBase>()) capture.Begin();
            SetStatus(StatusType.STARTED);
        }

        /// <summary>Each frame was encoded as it came, so the capture is finished once the files are closed.</summary>
        public void StopCapture()
        {
            foreach (VideoCaptureBase capture in GetComponentsInChildren<VideoCaptureBase>()) capture.End();
            SetStatus(StatusType.FINISH);
        }

        private void SetStatus(StatusType newStatus)
        {
            status = newStatus;
            foreach (VideoCaptureBase capture in GetComponentsInChildren<VideoCaptureBase>())
            {
                capture.status = newStatus;
            }
        }
    }
}
