/*
 * Every frame, keeps a particle effect running while its unit is alive and stops it once HP is
 * zero or below.
 */
using UnityEngine;

namespace Dravirel.Utils
{
    public class UnitHider : MonoBehaviour
    {
        public Unit unit;
        public ParticleSystem particle;
    
        void Update()
        {
            if (unit.currentHp <= 0)
            {
                particle.Stop();
                return;
            }

            // The isPlaying check avoids restarting the effect on every frame.
            if (!particle.isPlaying)
            {
                particle.Play();
            }
        }
    }
}
