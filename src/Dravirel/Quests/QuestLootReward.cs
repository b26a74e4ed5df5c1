/*
 * Serializable pairing of an item asset with an unsigned reward quantity.
 */
using UnityEngine;

namespace Dravirel.Quests
{
    [System.Serializable]
    public class QuestLootReward
    {
        public Item.Scriptable.Item item;
        public uint amount;
    }
}
