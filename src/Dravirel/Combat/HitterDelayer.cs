using UnityEngine;

namespace Dravirel.Combat
{
    /// <summary>
    /// Prevent hitting with in the first frames of something like summon.
    /// </summary>
    public class HitterDelayer : MonoBehaviour
    {
        /// <summary>
        /// Seconds the Hitter stays off after Start.
        /// </summary>
        public float Delay = 0.2f;

        private Hitter hitter;

        /// <summary>
        /// Needs a Hitter on the same object.
        /// </summary>
        void Start()
        {
            hitter = GetComponent<Hitter>();
            hitter.turnOff = true;

            Invoke("ActivateHitter", Delay);
        }

        public void ActivateHitter()
        {
            hitter.turnOff = false;
        }
    }
}
