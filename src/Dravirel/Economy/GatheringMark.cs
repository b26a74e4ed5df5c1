/*
 * Links a gatherable object to the GatheringCard it belongs to. On Start it registers itself on a
 * sibling Gatherable, and Destroy starts that card's cooldown without destroying anything itself.
 */
using Lean.Pool;
using UnityEngine;

namespace Dravirel.Economy
{
    public class GatheringMark : MonoBehaviour
    {
        public GatheringCard card;

        void Start()
        {
            var gatherable = GetComponent<Gatherable>();

            if(gatherable != null)
            {
                gatherable.mark = this;
            }
        }

        public void Destroy()
        {
            card.StartCoolDown();
        }
    }
}
