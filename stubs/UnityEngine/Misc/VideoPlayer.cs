// Stand-in for Unity's engine: UnityEngine.Video.VideoPlayer, a player's settings kept as data; no video is decoded, so it has no audio tracks.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        private Dictionary<ushort, AudioSource> targetAudioSources = new Dictionary<ushort, AudioSource>();

        public VideoSource source = VideoSource.VideoClip;
        public bool isLooping;
        public VideoRenderMode renderMode = VideoRenderMode.MaterialOverride;
        public string url = string.Empty;
        public VideoAudioOutputMode audioOutputMode = VideoAudioOutputMode.AudioSource;

        public ushort audioTrackCount { get { return 0; } }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { targetAudioSources[trackIndex] = source; }
    }
}
