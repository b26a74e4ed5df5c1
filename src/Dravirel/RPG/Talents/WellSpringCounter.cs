/*
 * Each frame mirrors WellSpring.Instance.counter onto the first counterLimit children of shards,
 * showing one child per charge, and hides them all while WellSpring is not initialised or not
 * unlocked.
 */
using UnityEngine;
using Dravirel.RPG.Talents;
using UnityEngine.UI;

namespace Dravirel.RPG.Talents
{
    public class WellSpringCounter : MonoBehaviour
    {
        /// <summary>
        /// Must have at least counterLimit children.
        /// </summary>
        public GameObject shards;
        
        private void Update()
        {
            if (!WellSpring.Instance.init || !WellSpring.Instance.isUnlocked)
            {
                for (int i = 0; i < WellSpring.Instance.counterLimit; i++)
                {
                    shards.transform.GetChild(i).gameObject.SetActive(false);
                }
                
                return;
            }
            
            for (int i = 0; i < WellSpring.Instance.counterLimit; i++)
            {
                // Shows the first counter children: a counter of 3 turns on children 0, 1 and 2
                // and hides child 3.
                if (i <= WellSpring.Instance.counter - 1)
                {
                    shards.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    shards.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }
}
