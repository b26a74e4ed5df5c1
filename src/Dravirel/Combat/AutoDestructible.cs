/*
 * Removes a spawned combat object after time seconds. With smartDeletion, it first sets turnOff on
 * whichever hitter references are assigned, then destroys the object a further time*2 later. The
 * total life is therefore three times time: for time 2, the hitters turn off at 2 s and the object
 * goes at 6 s.
 */
using UnityEngine;
using Dravirel.DefinitiveCombat;

namespace Dravirel.Combat
{
    public class AutoDestructible : MonoBehaviour
    {
        public float time = 2f;
        public NetworkSimpleHitter simpleHitter;
        public NetworkProjectileHitter projectileHitter;
        public NetworkAreaHitter networkAreaHitter;

        public bool smartDeletion;
        private void Start()
        {
            if (!smartDeletion)
            {
                Destroy(this.gameObject, time);
            }
            else
            {
                Invoke("DeactivateHitter", time);
            }
        }

        void DeactivateHitter()
        {
            if (simpleHitter != null)
            {
                simpleHitter.turnOff = true;
            }
            if (projectileHitter != null)
            {
                projectileHitter.turnOff = true;
            }
            if (networkAreaHitter != null)
            {
                networkAreaHitter.turnOff = true;
            }
                
            Destroy(this.gameObject, time*2);
        }
    }

}
