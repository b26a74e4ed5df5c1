/*
 * Tracks the player's active quests. Load runs as a MEC coroutine: it waits for Level,
 * QuestDatabase and any pending player load, restores quests from questStateBuffer, adds the
 * level-gated quests the player qualifies for, then subscribes to level-ups. Active quests are the
 * shared QuestState objects from QuestDatabase, not copies. Update reads each quest's done getter
 * every frame, and that read is what refreshes step state and fires the QuestDone message.
 * GiveRewards pays a quest out, starts the quests linked to it and records its id in questDoneList
 * so Load skips it later.
 */
using Dravirel.Economy;
using Dravirel.Inventory;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dravirel.RPG;
using Dravirel.UI.Controllers;
using com.ootii.Messages;
using Dravirel.RPG.Enemies;
using Dravirel.Helpers;
using Dravirel.Item.Scriptable;
using Dravirel.MONNetwork;
using UnityEngine;
using MEC;

namespace Project.Framework.Quest
{
    [System.Serializable]
    public class QuestChest
    {
        public List<QuestItem> items = new();
    }

    public class QuestManager : MonoBehaviour
    {
        public static QuestManager Instance;
        public List<QuestState> currentQuests = new();
        public List<QuestSave> questStateBuffer = new();
        public List<string> questDoneList = new();
        public List<LvlQuest> lvlQuests = new();
        public List<QuestChest> chests = new();
        public int questsCompleted = 0;
        public int currentChest;
        public event System.Action newQuest;
        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            Timing.RunCoroutine(Load());
        }

        void Update()
        {
            // The value is discarded. Reading done is what matters, since the getter updates
            // isDone, latches Collect steps and sends QuestDone when the result flips.
            foreach (var quest in currentQuests)
            {
                var m = quest.done;
            }

        }

        IEnumerator<float> Load()
        {
            while (Level.Instance == null || QuestDatabase.Instance == null)
            {
                yield return 0;
            }

            // Without a MONPlayerLoad instance this wait is skipped. With one, it lasts until that
            // instance's questLoaded flag is true.
            while (MONPlayerLoad.Instance != null && MONPlayerLoad.Instance.questLoaded == false)
            {
                yield return 0;
            }

            foreach (var q in questStateBuffer)
            {
                if (q != null)
                {
                    AddQuest(q);
                }
            }

            // A level quest is added only when its id is not in questDoneList, it is not already
            // active, and its level is at or below the current one. For example, at level 4 a
            // level-3 quest is added, while a level-5 one waits for the level-up handler.
            foreach (var lvlQuest in lvlQuests)
            {
                if (questDoneList.Contains(lvlQuest.questId))
                {
                    continue;
                }

                if (currentQuests.FirstOrDefault(q => q.id.Equals(lvlQuest.questId)) == null)
                {
                    if (lvlQuest.level <= Level.Instance.current)
                    {
                        AddQuest(lvlQuest.questId);
                    }
                }
            }

            // The handler adds quests whose level equals the new level exactly, without checking
            // active or done quests.
            Level.Instance.levelUp += (i) =>
            {
                var quests = lvlQuests.FindAll(s => s.level == i);
                foreach (var q in quests)
                {
                    AddQuest(q.questId);
                }
            };
        }

        /// <summary>
        /// An id not in the database is ignored. There is no duplicate check, so adding an active
        /// id again lists the same object twice and Init subscribes its steps again.
        /// </summary>
        public void AddQuest(string id)
        {
            QuestState q = QuestDatabase.Instance.quests.FirstOrDefault(q => q.id.Equals(id));
            if (q != null)
            {
                currentQuests.Add(q);
                q.Init();                
                newQuest?.Invoke();
            }
        }

        public void AddQuest(QuestSave q)
        {
            // Step states are copied by index, so the save must not hold more states than the
            // quest has steps or the indexer throws. With fewer states, the remaining steps keep
            // their current values.
            QuestState quest = QuestDatabase.Instance.quests.FirstOrDefault(qu => qu.id.Equals(q.id));
            if (quest != null)
            {
                quest.show = q.show;
                for (int i = 0; i < q.states.Count; i++)
                {
                    quest.steps[i].state = q.states[i];
                }
                currentQuests.Add(quest);
                quest.Init();
                newQuest?.Invoke();
            }
        }

        public void GiveRewards(QuestState quest)
        {
            Wallet.Instance.AddMoney(quest.moneyAmount);
            Level.Instance.AddXP(quest.xpAmount);

            foreach (var item in quest.items)
            {
                // Every reward item is added as Common with 0 as the last argument, and item.item
                // must be set because its ID is read.
                PlayerInventory.Instance.AddItemByID(item.item.ID, item.amount, Dravirel.Item.Rarity.Common, 0);
            }

            // Quests whose questLink equals this id are chained in as soon as this one is
            // rewarded.
            var quests = QuestDatabase.Instance.quests.FindAll(q => q.questLink.Equals(quest.id));
            foreach (var q in quests)
            {
                AddQuest(q.id);
            }
            // newQuest fires before the quest is removed from currentQuests, so at that point
            // listeners still find it in the list.
            newQuest?.Invoke();
            currentQuests.Remove(quest);
            questsCompleted++;
            questDoneList.Add(quest.id);
        }
    }
}
