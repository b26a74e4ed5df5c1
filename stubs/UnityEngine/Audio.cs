// Stand-in for Unity's audio: sources keep their clip, volume and playing state on game time; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        public float length { get; private set; }
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public int samples => (int)(length * frequency);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
    }

    /// <summary>Play starts a clip at game time; it plays until its length has passed unless it loops.</summary>
    public partial class AudioSource : Behaviour
    {
        float startedAt = -1f, pausedAt = -1f;
        float delay;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public int priority { get; set; } = 128;
        public float time
        {
            get => startedAt < 0f ? 0f : Mathf.Max(0f, ((pausedAt >= 0f ? pausedAt : Time.time) - startedAt - delay) * pitch);
            set { if (startedAt >= 0f) startedAt = (pausedAt >= 0f ? pausedAt : Time.time) - delay - value / Mathf.Max(pitch, 1e-4f); }
        }
        public bool isPlaying
        {
            get
            {
                if (startedAt < 0f || pausedAt >= 0f || !isActiveAndEnabled) return false;
                if (loop || clip == null) return true;
                return time < clip.length;
            }
        }

        public void Play() { startedAt = Time.time; pausedAt = -1f; delay = 0f; }
        public void Play(ulong delaySamples) { Play(); delay = delaySamples / 44100f; }
        public void PlayDelayed(float delaySeconds) { Play(); delay = delaySeconds; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { LastOneShot = clip; }
        internal AudioClip LastOneShot;
        public void Stop() { startedAt = -1f; pausedAt = -1f; }
        public void Pause() { if (startedAt >= 0f && pausedAt < 0f) pausedAt = Time.time; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

        void OnEnable() { if (playOnAwake && clip != null && startedAt < 0f) Play(); }
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Imported by files of src/ that use none of its members.</summary>
    public partial class AudioMixer : Object { }
}
