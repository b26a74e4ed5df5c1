/*
 * Maps a surface name to a list of footstep clips and returns one clip from that list, chosen at
 * random. Awake publishes the component through the static Instance and fills a private dictionary
 * from the thirteen inspector lists, so GetFootstep works only after Awake has run. Callers pass a
 * name such as "Grass" and get null when the name is unknown or its list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MONScripts.Misc
{
    public class FootstepsManager : MonoBehaviour
    {

        /// <summary>
        /// Each Awake sets this, so with several instances the one that woke last is kept.
        /// </summary>
        public static FootstepsManager Instance;

        public List<AudioClip> grassSFX = new List<AudioClip>();
        public List<AudioClip> woodSFX = new List<AudioClip>();
        public List<AudioClip> dirtSFX = new List<AudioClip>();
        public List<AudioClip> stoneSFX = new List<AudioClip>();
        public List<AudioClip> platformSFX = new List<AudioClip>();
        public List<AudioClip> carpetSFX = new List<AudioClip>();
        public List<AudioClip> glassSFX = new List<AudioClip>();
        public List<AudioClip> gravelSFX = new List<AudioClip>();
        public List<AudioClip> iceSFX = new List<AudioClip>();
        public List<AudioClip> lumberSFX = new List<AudioClip>();
        public List<AudioClip> mudSFX = new List<AudioClip>();
        public List<AudioClip> sandSFX = new List<AudioClip>();
        public List<AudioClip> snowSFX = new List<AudioClip>();

        /// <summary>
        /// Holds references to the same list objects as the public fields, so clips added to those
        /// lists after Awake are still found.
        /// </summary>
        private Dictionary<string, List<AudioClip>> index = new Dictionary<string, List<AudioClip>>();

        private void Awake()
        {

            Instance = this;
            // Keys are case sensitive and must match the caller's string exactly; for example,
            // "grass" is not found.
            index.Add("Grass", grassSFX);
            index.Add("Wood", woodSFX);
            index.Add("Dirt", dirtSFX);
            index.Add("Stone", stoneSFX);
            index.Add("Platform", platformSFX);
            index.Add("Carpet", carpetSFX);
            index.Add("Glass", glassSFX);
            index.Add("Gravel", gravelSFX);
            index.Add("Ice", iceSFX);
            index.Add("Lumber", lumberSFX);
            index.Add("Mud", mudSFX);
            index.Add("Sand", sandSFX);
            index.Add("Snow", snowSFX);

        }

        public AudioClip GetFootstep(string tag)
        {

            if (index.ContainsKey(tag))
            {
                
                List<AudioClip> clips = index[tag];
                return SortAudio(clips);

            }

            return null;
        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so for 3 clips the index is 0, 1
        /// or 2. An empty list gives 0, the indexer throws, and the catch returns null, as it does
        /// for a null list.
        /// </summary>
        private AudioClip SortAudio(List<AudioClip> clips)
        {

            try
            {
                int count = clips.Count;
                int value = Random.Range(0, count);

                return clips[value];

            }
            catch (System.Exception)
            {
                return null;
            }

        }
    }
}
