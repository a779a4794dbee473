// Stand-in for Unity's UnityEngine.Video.VideoPlayer: nothing is shown; playing advances the frame with time.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        internal static readonly List<VideoPlayer> all = new List<VideoPlayer>();
        public bool playOnAwake = true;
        public bool isLooping;
        public float frameRate = 30;
        /// <summary>
        /// Unity reads the frame count and frame rate from the loaded clip; in this stub they are
        /// plain fields with fixed defaults.
        /// </summary>
        public ulong frameCount = 300;
        double position;
        bool playing;

        internal override void OnAdded()
        {
            all.Add(this);
            playing = playOnAwake;
        }

        internal override void OnRemoved() => all.Remove(this);

        public bool isPlaying => playing && enabled && gameObject.activeInHierarchy;
        public long frame { get { return (long)position; } set { position = Mathf.Clamp(value, 0, frameCount); } }
        public double time => position / frameRate;
        public void Play() => playing = true;
        public void Pause() => playing = false;
        public void Stop() { playing = false; position = 0; }

        internal static void Step(float deltaTime)
        {
            foreach (var v in all.ToArray())
            {
                if (!v.isPlaying) continue;
                v.position += deltaTime * v.frameRate;
                if (v.position < v.frameCount) continue;
                if (v.isLooping) v.position %= v.frameCount;
                else { v.position = v.frameCount; v.playing = false; }
            }
        }
    }
}
