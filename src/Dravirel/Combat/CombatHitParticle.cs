/*
 * Moves a particle system onto a target's position and plays it there, as a hit effect.
 */
using UnityEngine;

namespace Dravirel.Combat
{
    public class CombatHitParticle : MonoBehaviour
    {
        public ParticleSystem particle;

        public void Play(GameObject target)
        {
            particle.gameObject.transform.position = target.transform.position;

            particle.Play();
        }
    }
}
