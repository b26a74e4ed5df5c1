/*
 * Drives the quest screen: a list of current quests, a detail panel for the selected quest and its
 * rewards, five milestone chests, and a running summary text. Start waits for QuestManager, wires
 * the chest and reward buttons, reloads the list on each new quest and plays a feedback on each
 * "QuestDone" message. A MEC coroutine then rewrites the summary every half second. Reload
 * rebuilds one visualizer per quest, and Show fills the panel and sets currentQuest, which the
 * rewards button claims through GiveRewards. Update unlocks chests by quests completed, and
 * GetChest opens them only in order, saving after each claim.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TordeVel.Internationalization;
using MEC;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.UI.General;
using Dravirel.UI.Inventory;
using Dravirel.UI.Visualizers;
using Project.Framework.Quest;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Dravirel.UI.Controllers
{
    /// <summary>
    /// Pairs a chest button with the overlay that covers it while it is locked.
    /// </summary>
    [System.Serializable]
    public class Chest_Visualizer
    {
        public Button chest;
        public GameObject block;
    }

    public class UIController_Quest : MonoBehaviour
    {
        public static UIController_Quest Instance;
        
        public List<Visualizer_Quest> quests = new List<Visualizer_Quest>();
        public List<Visualizer_ItemScriptable> items = new List<Visualizer_ItemScriptable>();
        public List<Chest_Visualizer> chests = new List<Chest_Visualizer>();
        
        public SetSelectedOnEnable selected;
        public GameObject questPrefab;
        public GameObject questContainer;

        public TextMeshProUGUI description;
        public TextMeshProUGUI progress;
        public TextMeshProUGUI xp;
        public TextMeshProUGUI goldAmount;
        public TextMeshProUGUI silverAmount;
        public TextMeshProUGUI bronzeAmount;
        public Button rewards;

        public Image progressBar;

        public TextMeshProUGUI questInfo;
        public MMFeedbacks feedback;

        public Saver saver;
        
        /// <summary>
        /// The quest last passed to Show. The rewards button's lambda reads it at click time.
        /// </summary>
        private QuestState currentQuest;

        private IEnumerator Start()
        {
            Instance = this;
            
            // Start runs as a Unity coroutine, so all the wiring below waits until
            // QuestManager.Instance exists.
            yield return new WaitUntil(() => QuestManager.Instance != null);
            
            // Each button passes its own fixed index, so both chests and
            // QuestManager.Instance.chests need at least five entries.
            chests[0].chest.onClick.AddListener(() => GetChest(QuestManager.Instance.chests[0].items, 0));
            chests[1].chest.onClick.AddListener(() => GetChest(QuestManager.Instance.chests[1].items, 1));
            chests[2].chest.onClick.AddListener(() => GetChest(QuestManager.Instance.chests[2].items, 2));
            chests[3].chest.onClick.AddListener(() => GetChest(QuestManager.Instance.chests[3].items, 3));
            chests[4].chest.onClick.AddListener(() => GetChest(QuestManager.Instance.chests[4].items, 4));
            rewards.onClick.AddListener(() => GiveRewards(currentQuest));
            
            QuestManager.Instance.newQuest += () =>
            {
                Reload(false);
            };
            
            com.ootii.Messages.MessageDispatcher.AddListener("QuestDone", QuestFeedback);

            Reload(false);
            Timing.RunCoroutine(UpdateUI());
        }

        private void OnDestroy()
        {
            com.ootii.Messages.MessageDispatcher.RemoveListener("QuestDone", QuestFeedback);
        }

        private IEnumerator<float> UpdateUI()
        {
            while (true)
            {
                questInfo.text = string.Empty;
                string s = string.Empty;

                for (int i = 0; i < QuestManager.Instance.currentQuests.Count; i++)
                {
                    if (QuestManager.Instance.currentQuests[i].show)
                    {
                        // The number is the quest's position in currentQuests, hidden quests
                        // included, so shown numbers can skip. With quest 2 hidden, the list reads
                        // 1 then 3.
                        s += "<color=#FFC400>" + (i + 1) + " - " +
                             InternationalizationManager.GetString(
                                 QuestManager.Instance.currentQuests[i].translationId, 0,
                                 QuestManager.Instance.currentQuests[i].defaultTitle) + "</color>" + "\n";

                        s += QuestManager.Instance.currentQuests[i] + "\n";
                    }
                }

                
                questInfo.text = s;

                yield return Timing.WaitForSeconds(0.5f);
            }
        }

        void QuestFeedback (com.ootii.Messages.IMessage rmessage)
        {
            feedback.PlayFeedbacks(true);
        }

        public void GiveRewards(QuestState quest)
        {
            // Room is checked against the number of reward entries, not their amounts. With fewer
            // empty slots, the inventory-full response runs and nothing is given.
            if (PlayerInventory.Instance.GetAllEmptySlot() < quest.items.Count)
            {
                PlayerInventory.Instance.InventoryFull();
                return;
            }
            
            if (currentQuest.isDone)
            {
                QuestManager.Instance.GiveRewards(quest);

                // Reload with force also selects the first quest in the EventSystem.
                Reload(true);
                rewards.gameObject.SetActive(false);

                saver.Save();
            }
        }

        private void Update()
        {
            for (int i = 0; i < QuestManager.Instance.currentChest; i++)
            {
                chests[i].block.SetActive(false);
                chests[i].chest.gameObject.SetActive(false);
            }

            for (int i = QuestManager.Instance.currentChest; i < chests.Count; i++)
            {
                // Chest i unlocks at (i + 1) * 10 completed quests, so chest 0 needs 10 and chest
                // 2 needs 30. Chests before currentChest are already claimed and hidden by the
                // loop above.
                bool value = QuestManager.Instance.questsCompleted >= (i + 1) * 10;
                chests[i].block.SetActive(!value);
                chests[i].chest.gameObject.SetActive(true);
                chests[i].chest.interactable = value;
            }

            // The fill is completed quests over 50, so 20 completed gives 0.4.
            progressBar.fillAmount = (QuestManager.Instance.questsCompleted) / (float) 50;
        }

        public void GetChest(List<QuestItem> chest, int i)
        {
            if (PlayerInventory.Instance.GetAllEmptySlot() < QuestManager.Instance.chests[i].items.Count)
            {
                PlayerInventory.Instance.InventoryFull();
                return;
            }
            
            // Only the next unclaimed chest can be opened, and clicking any other does nothing.
            // currentChest advances before the items are added.
            if (QuestManager.Instance.currentChest == i)
            {
                UISoundDatabase.Instance.enchantSuccess.Play();
                    
                QuestManager.Instance.currentChest++;

                foreach (var item in chest)
                {
                    PlayerInventory.Instance.AddItemByID(item.item.ID, item.amount);
                    // Each notification uses a new Common-rarity instance of the item with the
                    // granted amount.
                    InventoryNotificator.Instance.Notify(new Dravirel.Inventory.ItemInstance(item.item, Item.Rarity.Common), item.amount);
                }

                saver.Save();
            }
        }

        private void Reload(bool force)
        {
            foreach (Transform transf in questContainer.transform)
            {
                Destroy(transf.gameObject);
            }
            
            quests.Clear();

            for (int i = 0; i < QuestManager.Instance.currentQuests.Count; i++)
            {
                var q = Instantiate(questPrefab, questContainer.transform);
                Visualizer_Quest v = q.GetComponent<Visualizer_Quest>();
                v.quest = QuestManager.Instance.currentQuests[i];
                quests.Add(v);

                v.OnSelected.AddListener(Show);

                // The first quest becomes the default selection. Only with force is it also
                // selected at once.
                if (i == 0)
                {
                    selected.select = q;

                    if (force)
                    {
                        EventSystem.current.SetSelectedGameObject(q);
                    }
                } 
            }
            
            if (quests.Count > 0)
            {
                Show(quests[0].quest);
            }
        }

        private void Show(QuestState q)
        {
            currentQuest = q;
            
            description.text = InternationalizationManager.GetString(q.translationId, 1, q.defaultDescription);
            progress.text = q.ToString();

            xp.text = q.xpAmount + " XP";
            
            // The three parts of MoneySplitter.Split fill the gold, silver and bronze labels in
            // that order.
            int[] split = MoneySplitter.Split(q.moneyAmount);
            goldAmount.text = split[0].ToString();
            silverAmount.text = split[1].ToString();
            bronzeAmount.text = split[2].ToString();

            // One reward widget is shown per item and the rest are hidden. items must have at
            // least as many widgets as the quest has reward items.
            int i = 0;
            for (; i < q.items.Count; i++)
            {
                items[i].gameObject.SetActive(true);
                items[i].item = q.items[i].item;
            }

            for (; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }

            rewards.gameObject.SetActive(q.isDone);
        }
    }
}
