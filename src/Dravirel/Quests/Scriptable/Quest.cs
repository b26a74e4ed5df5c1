/*
 * Defines quest data assets made in the editor, each holding a title, a quest type, an ordered
 * list of objective entries, item rewards and a money reward. Each Objective entry carries a type,
 * an optional custom title, and an item and count used by the item-based types.
 */
using System.Collections.Generic;
using Dravirel.Item.Scriptable;
using Dravirel.Quests;
using UnityEngine;

namespace Dravirel.Quests.Scriptable
{
    [System.Serializable]
    public class Objective
    {
        public string customTitle;
        public ObjectiveType Type;
        [Header("If type is CollectItem or CraftItem")]
        public Item.Scriptable.Item item;
        public int howMany;
    }

    [CreateAssetMenu(fileName = "New Quest", menuName = "New Quest", order = 0)]
    public class Quest : ScriptableObject
    {
        public string title;
        public QuestType type;
        [SerializeField]
        public List<Objective> objectives = new List<Objective>();
        public List<QuestLootReward> lootReward = new List<QuestLootReward>();
        public int monetaryReward;
    }
}
