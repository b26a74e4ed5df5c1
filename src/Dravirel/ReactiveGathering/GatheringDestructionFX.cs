/*
 * Spawns one-shot particle effects. Each PlayFX instantiates a copy of particleObject at that
 * object's position, activates and plays the copy, and destroys it after timeToDestroy seconds.
 * DeactivateFX hides the template object itself.
 */
using UnityEngine;

namespace Dravirel.ReactiveGathering
{
    public class GatheringDestructionFX : MonoBehaviour
    {
        public string name;
        public GameObject particleObject;
        public float timeToDestroy;
        [Header("State")]
        public bool playing;

        private GameObject instance;
        private ParticleSystem particle;

        private void Start() {
            instance = particleObject;
            particle = particleObject.GetComponent<ParticleSystem>();
        }

        public void PlayFX()
        {
            StartFX();
        }

        private void StartFX()
        {
            // The template stays where it is, so plays that follow each other quickly overlap
            // instead of restarting a single effect.
            var particle = GameObject.Instantiate(instance, instance.transform.position, Quaternion.identity);
            var par = particle.GetComponent<ParticleSystem>();
            particle.SetActive(true);
            par.Play();
            GameObject.Destroy(particle, timeToDestroy);
        }

        public void DeactivateFX()
        {
            instance.SetActive(false);
        }
    }
}
