/*
 * Plays the sfx clip through the assigned AudioSource as a one-shot whenever Play is called, so
 * repeated calls overlap.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Project.Framework.Sound
{
    public class LootAudio : MonoBehaviour
    {
        public AudioClip sfx;
        public AudioSource source;
        public void Play()
        {
            source.clip = sfx;
            source.PlayOneShot(sfx);
        }
    }
}
