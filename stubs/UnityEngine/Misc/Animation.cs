// Stand-in for Unity's engine: UnityEngine.Animation, the clips of an object by name and the default one; no curve is sampled.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private List<string> clipNames = new List<string>();
        private List<AnimationClip> clips = new List<AnimationClip>();

        public AnimationClip clip;

        public int GetClipCount() { return clips.Count; }

        public AnimationClip GetClip(string name)
        {
            int index = clipNames.IndexOf(name);
            return index < 0 ? null : clips[index];
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            int index = clipNames.IndexOf(newName);
            if (index >= 0)
            {
                clips[index] = clip;
                return;
            }
            clipNames.Add(newName);
            clips.Add(clip);
        }

        /// <summary>Starts the default clip; true when there is one.</summary>
        public bool Play() { return clip != null; }
    }
}
