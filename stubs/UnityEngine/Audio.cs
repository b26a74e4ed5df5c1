// Stand-in for Unity's audio: sources keep their clip, volume and playing state on game time; nothing is heard.
namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>How the host makes a clip (the game's clips are assets): only its length matters here.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Play starts a clip at game time; it plays until its length has passed unless it loops.</summary>
    public partial class AudioSource : Behaviour
    {
        float startedAt = -1f, pausedAt = -1f;
        float delay;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time
        {
            get => startedAt < 0f ? 0f : Mathf.Max(0f, ((pausedAt >= 0f ? pausedAt : Time.time) - startedAt - delay));
            set { if (startedAt >= 0f) startedAt = (pausedAt >= 0f ? pausedAt : Time.time) - delay - value; }
        }
        public bool isPlaying
        {
            get
            {
                if (startedAt < 0f || pausedAt >= 0f || !isActiveAndEnabled || clip == null) return false;
                return loop || time < clip.length;
            }
        }

        public void Play() { startedAt = Time.time; pausedAt = -1f; delay = 0f; }
        public void PlayDelayed(float delaySeconds) { Play(); delay = delaySeconds; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { startedAt = -1f; pausedAt = -1f; }
        public void Pause() { if (startedAt >= 0f && pausedAt < 0f) pausedAt = Time.time; }

        void OnEnable() { if (playOnAwake && clip != null && startedAt < 0f) Play(); }
    }

    public partial class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
    /// <summary>Imported by files of src/ that use none of its members.</summary>
    public partial class AudioMixer : Object { }
}
