/*
 * Defines the quest data: QuestState is a quest made of StepState steps plus rewards, QuestSave is
 * its persisted form, LvlQuest maps a level to a quest id, and QuestItem pairs an item with an
 * amount. A step's progress lives in its state integer. Event listeners subscribed by Init raise
 * it, except for Collect, which is raised by polling the inventory inside the done getter.
 * QuestState.done combines the steps and reports changes with a QuestDone message, while GetSave
 * and QuestManager.AddQuest(QuestSave) round-trip the step states by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using Dravirel.Helpers;
using Dravirel.Inventory;
using Dravirel.Item.Scriptable;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.UI.Controllers;
using UnityEngine;
using TordeVel.Internationalization;

namespace Project.Framework.Quest
{
    /// <summary>
    /// states holds one entry per step in step order, as written by GetSave.
    /// </summary>
    [Serializable]
    public class QuestSave
    {
        public string id;
        public bool show = false;
        public List<int> states = new List<int>();
    }

    [Serializable]
    public class LvlQuest
    {
        public int level;
        public string questId;
    }

    [Serializable]
    public class QuestState
    {
        public string id;

        public bool show = true;
        public bool isDone;
        /// <summary>
        /// The last value of done that was reported. It starts false, so the first true result
        /// sends QuestDone, and a later drop back to false sends it again.
        /// </summary>
        bool buffer;

        public List<StepState> steps = new List<StepState>();
        public List<QuestItem> items = new List<QuestItem>();

        public string defaultTitle;
        public string defaultDescription;
        public string translationId;

        public int moneyAmount;
        public int xpAmount;

        public string questLink;

        public bool done
        {
            get
            {
                bool d = true;
                foreach (var step in steps)
                {
                    // && short-circuits, so after the first unfinished step the later steps' done
                    // getters are not read on this pass, and their isDone and Collect state stay
                    // as last computed. A quest with no steps counts as done.
                    d = d && step.done;
                }

                if (d != buffer)
                {
                    buffer = d;
                    MessageDispatcher.SendMessage("QuestDone", 0);
                }

                isDone = d;
                return d;
            }
        }

        /// <summary>
        /// Each call subscribes every step's listeners again.
        /// </summary>
        public void Init()
        {
            foreach (var step in steps)
            {
                step.Init();
            }
        }

        public override string ToString()
        {
            string toUp = string.Empty;

            foreach (var step in steps)
            {
                toUp += step + "\n";
            }

            return toUp;
        }

        public QuestSave GetSave()
        {
            QuestSave save = new QuestSave();
            save.id = id;
            save.show = show;
            foreach (var state in steps)
            {
                save.states.Add(state.state);
            }
            return save;
        }
    }

    [Serializable]
    public class QuestItem
    {
        public Item item;
        public int amount;
    }

    [Serializable]
    public class StepState
    {
        [Space(20)] public QuestType type;

        public string itemID;
        public int itemQuantity;
        /// <summary>
        /// Recounted on every read by asking PlayerInventory how many of the database item with
        /// itemID are present. Collect steps read it from both done and ToString.
        /// </summary>
        int itemAmount => PlayerInventory.Instance.IsPresent(PlayerInventory.Instance.GetItemInDatabase(itemID));
        public int enchantLevel;

        public string enemyID;
        public int enemyAmount;

        public string dungeonID;
        public int dungeonLevel;

        public bool isDone;
        public int state = 0;

        public bool done
        {
            get
            {
                bool d = false;
                switch (type)
                {
                    // Collect latches: once the count reaches itemQuantity, state becomes 1 and is
                    // never reset here, so the step stays done even if the items are gone later.
                    case QuestType.Collect:
                        if (itemAmount >= itemQuantity)
                        {
                            state = 1;
                        }

                        d = state >= 1;
                        break;
                    case QuestType.Enchant:
                        d = state >= 1;
                        break;
                    case QuestType.Reforge:
                        d = state >= 1;
                        break;
                    // Kill is the only counted type. With enemyAmount 5, three matching deaths
                    // give state 3 and the step is not done; the fifth makes it done. Types not
                    // listed leave the result false.
                    case QuestType.Kill:
                        d = state >= enemyAmount;
                        break;
                    case QuestType.Dungeon:
                        d = state >= 1;
                        break;
                    case QuestType.Disenchant:
                        d = state >= 1;
                        break;
                    case QuestType.Map:
                        d = state >= 1;
                        break;
                }

                isDone = d;
                return d;
            }
        }

        public override string ToString()
        {
            string textColor = "#F5DD8D";

            // isDone is the value stored by the last read of done, so the colour reflects that
            // read, not the current inventory or events.
            if (isDone)
            {
                textColor = "#69FF40";
            }

            switch (type)
            {
                case QuestType.Collect:
                    // Before the latch the count is clamped to itemQuantity, so 12 held of 10
                    // shows 10/10. After it, the full quantity is shown whatever is held.
                    return
                        $"<color={textColor}>{InternationalizationManager.GetString("collect", 0, "Collect")} {InternationalizationManager.GetString(itemID, 0)} {(state >= 1 ? itemQuantity.ToString() : Mathf.Clamp(itemAmount, 0, itemQuantity).ToString())}/{itemQuantity}</color>";
                case QuestType.Enchant:
                    return
                        $"<color={textColor}>{InternationalizationManager.GetString("enchant", 0, "Enchant")} {InternationalizationManager.GetString("tier", 0, "Tier")} {enchantLevel} {state}/1</color>";
                case QuestType.Reforge:
                    return
                        $"<color={textColor}>{InternationalizationManager.GetString("reforge", 0, "Reforge")} {state}/1</color>";
                case QuestType.Kill:
                    // The display name comes from the spawner prefab named enemyID, and without a
                    // match the raw enemyID is shown. The count is clamped, so 7 kills of 5 read
                    // 5/5.
                    var enemy = GodSpawner.Instance.spawnerItems.FirstOrDefault(m => m.prefab.name.Equals(enemyID))
                        ?.prefab.GetComponent<Enemy>();
                    return
                        $"<color={textColor}>{InternationalizationManager.GetString("kill", 0, "Kill")} {(enemy != null ? InternationalizationManager.GetString(enemy.translationId, 0, enemy.defaultName) : enemyID)} {Mathf.Clamp(state, 0, enemyAmount)}/{enemyAmount}</color>";
                case QuestType.Dungeon:
                    // Dungeon and Map steps have no formatted text and fall back to the default
                    // object string, which is the type name.
                    return base.ToString();
                case QuestType.Disenchant:
                    return
                        $"<color={textColor}>{InternationalizationManager.GetString("disenchant", 0, "Disenchant")} {state}/1</color>";
                case QuestType.Map:
                    return base.ToString();
            }

            return "";
        }

        public void Init()
        {
            // Collect, Dungeon and Map get no listener here, since Collect is advanced by its done
            // getter.
            switch (type)
            {
                case QuestType.Enchant:
                    // The enchant event passes a tier, and any tier at or above enchantLevel
                    // completes the step.
                    UIController_Enchantment.Instance.enchanted += (i) =>
                    {
                        if (i >= enchantLevel)
                        {
                            state = 1;
                        }
                    };
                    break;
                case QuestType.Reforge:
                    UIController_Reforge.Instance.reforged += () => { state = 1; };
                    break;
                case QuestType.Kill:
                    // Each QuestMobDeath message must carry the enemy id as a string in Data,
                    // because any other Data type casts to null and Equals then throws. Every
                    // match adds one to state.
                    MessageDispatcher.AddListener("QuestMobDeath", (m) =>
                        {
                            if ((m.Data as string).Equals(enemyID))
                            {
                                state++;
                            }
                        }
                    );
                    break;
                case QuestType.Disenchant:
                    UIController_Disenchantment.Instance.disenchanted += () => { state = 1; };
                    break;
            }
        }
    }
}
