// Stand-in for the engine's audio: AudioClip, AudioSource (nothing is heard: Play prints
// `[sound] <name>`, the clip's name or else the GameObject's; a sound plays for its clip's length in
// unscaled time, or until stopped when it loops) and, in UnityEngine.Audio, AudioMixer and
// AudioMixerSnapshot (nothing is heard, so a transition changes nothing).

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float lengthSeconds = 1f;

        /// <summary>Seconds of sound.</summary>
        public float length => lengthSeconds;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, lengthSeconds = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour, IEngineTick
    {
        /// <summary>Seconds a source without a clip plays.</summary>
        private const float DefaultLength = 1f;

        public AudioClip clip;
        public bool loop;
        private bool playing, paused;
        private float playedTime;

        /// <summary>False while paused, as in the engine.</summary>
        public bool isPlaying => playing && !paused;

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
            paused = false;
            playedTime = 0f;
            Engine.Output.WriteLine("[sound] " + (clip != null ? clip.name : gameObject.name));
        }

        public void Stop()
        {
            playing = paused = false;
            playedTime = 0f;
        }

        public void Pause()
        {
            if (playing) paused = true;
        }

        public void UnPause() => paused = false;

        void IEngineTick.Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (!playing || paused) return;
            playedTime += unscaledDeltaTime;
            float length = clip != null ? clip.length : DefaultLength;
            if (playedTime < length) return;
            if (loop) playedTime %= length > 0f ? length : 1f;
            else Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object { }

    public class AudioMixer : Object
    {
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }
}
