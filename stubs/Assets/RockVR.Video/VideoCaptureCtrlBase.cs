// Stand-in for RockVR Video Capture's VideoCaptureCtrlBase: starts and stops the capture cameras below it. The newest one made is the instance.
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
            SetStatus(StatusType.STARTED);
        }

        /// <summary>Nothing is left to encode here, so the capture is finished at once.</summary>
        public void StopCapture()
        {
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
