/*
 * Keeps one child instance of a particle prefab, created inactive in Start, and replays it on
 * demand rather than spawning new effects. PlayFX activates the instance if it is hidden and
 * restarts every cached ParticleSystem. DeactivateFX hides the instance again. Both need Start to
 * have run first, because instance and particles are only set there.
 */
using UnityEngine;

namespace Dravirel.Combat
{
    public class CombatFX : MonoBehaviour
    {
        [Header("Particle")]
        public new string name;
        public GameObject particleObject;

        public float delay;
        public float timeToDisappear;

        [Header("State")]
        public bool playing;

        private GameObject instance;
        private ParticleSystem[] particles;

        private void Start()
        {
            CacheParticle();
        }

        public void PlayFX(int direction)
        {
            StartFX(direction);
        }

        void StartFX(int direction)
        {
            if (!instance.active)
            {
                instance.SetActive(true);
            }

            for(int i = 0; i < particles.Length; i++)
            {
                // Skips entries whose particle system has been destroyed since it was cached.
                if(particles[i] != null)
                {
                    // Every play sets the renderer flip to (-1,0,0), mirroring the particles on
                    // the X axis whatever direction is passed.
                    particles[i].GetComponent<ParticleSystemRenderer>().flip = new Vector3(-1,0,0);
                    particles[i].Play();
                }
            }
        }

        void CacheParticle()
        {
            instance = Instantiate(particleObject, Vector3.zero, Quaternion.identity, transform);
            // The instance is parented to this transform, so zeroing the local position places the
            // effect exactly on this object.
            instance.transform.localPosition = Vector3.zero;
            particles = instance.GetComponentsInChildren<ParticleSystem>();
            instance.SetActive(false);
        }

        public void DeactivateFX()
        {
            instance.SetActive(false);
        }
    }
}
