/*
 * Carries an integer money amount on a loot object and has no behaviour.
 */
using UnityEngine;

namespace Dravirel.Economy
{
    public class MonetaryLoot : MonoBehaviour
    {
        public int value;
    }
}
