/*
 * Replays a single particle system in place. PlayFX activates particleObject if it is inactive and
 * then plays its ParticleSystem, and DeactivateFX hides it again. No copies are made, so rapid
 * hits reuse the same emitter.
 */
using UnityEngine;

namespace Dravirel.ReactiveGathering
{
    public class GatheringFX : MonoBehaviour
    {
        [Header("Particle")]
        public string name;
        public GameObject particleObject;
        public float delay;
        public float timeToDisappear;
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
            if(!instance.active) 
            {
                instance.SetActive(true);
            }

            particle.Play();
        }

        public void DeactivateFX()
        {
            instance.SetActive(false);
        }
    }
}
