/*
 * Pairs an element with a resistance amount that starts at 0 and is raised or lowered by Add and
 * Remove.
 */
using System;
using UnityEngine;

namespace Dravirel.RPG
{
    [Serializable]
    public class Resistance
    {
        public Elements element;
        public float amount;

        public Resistance(Elements element)
        {
            this.element = element;
        }

        /// <summary>
        /// Amounts accumulate without clamping, so repeated Remove calls can drive the total below
        /// zero.
        /// </summary>
        public void Add(float value)
        {
            amount += value;
        }

        public void Remove(float value)
        {
            amount -= value;
        }
    }
}
