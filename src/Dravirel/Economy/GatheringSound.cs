/*
 * Plays one clip, picked at random from SFX, through source each time PlaySound is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Economy
{
    class GatheringSound : MonoBehaviour
    {
        public List<AudioClip> SFX = new List<AudioClip>();
        public AudioSource source;

        public void PlaySound()
        {
            DoSomeSound(SFX);
        }

        void DoSomeSound(List<AudioClip> someList)
        {
            source.clip = someList[ListRandomizer(someList.Count)];
            source.Play();
        }

        int ListRandomizer(int arraySize)
        {
            // Integer Random.Range excludes the upper bound, so indices run from 0 to Count minus
            // 1; an empty list makes the indexer throw.
            return Random.Range(0, arraySize);
        }
    }
}
