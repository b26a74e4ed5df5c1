/*
 * Scene singleton, assigned in Start, that buffs call to play effects on the player. ShowFX spawns
 * the particle prefab as a child of the Health object and plays it along with the sound.
 */
using Dravirel.Helpers;
using Dravirel.RPG;
using TMPro;
using UnityEngine;

namespace Dravirel.Data
{
    public class BuffFXer : MonoBehaviour
    {
        public static BuffFXer Instance;

        public AudioSource audio;

        public void Start()
        {
            Instance = this;
        }

        public void ShowFX(GameObject particle, AudioClip sfx)
        {
            var healthObject = Health.Instance.gameObject;
            var go1 = Instantiate(particle, healthObject.transform.position, Quaternion.identity,
                healthObject.transform);
            go1.GetComponent<ParticleSystem>().Play();

            // All effects share this one AudioSource, so a new clip cuts off any sound still
            // playing.
            audio.clip = sfx;
            audio.Play();
            
            Destroy(go1, 4);
        }
    }
}
