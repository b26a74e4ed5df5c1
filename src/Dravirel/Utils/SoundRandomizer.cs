/*
 * Plays one clip, picked at random from sounds, through audioSource.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Dravirel.Utils
{
    public class SoundRandomizer : MonoBehaviour
    {
        public AudioSource audioSource;
        public List<AudioClip> sounds = new List<AudioClip>();
        
        public void PlayRandomSound()
        {
            // The integer overload excludes the upper bound, so 4 clips give an index from 0 to 3;
            // an empty list makes the indexer throw.
            var index = Random.Range(0, sounds.Count);

            audioSource.clip = sounds[index];
            audioSource.Play();
        }
    }
}
