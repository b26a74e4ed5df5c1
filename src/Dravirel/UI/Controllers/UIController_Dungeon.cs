/*
 * Runs a dungeon selection panel. The difficulty toggles call SetRoom with a level: 0 for normal,
 * 1 for heroic, or the manager's key plus one for mythic. SetRoom finds the RoomCluster by id,
 * fills the loot visualizers and writes the recommended level and tier for each difficulty. The
 * start button sends currentId and currentLevel to CmdInitDungeon, and the enter button requests
 * travel to the current cluster's entry point. Update shows the entry or exit countdown each
 * frame. The toggles reuse currentId, so a room must first be chosen by a call to SetRoom from
 * elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TordeVel.Internationalization;
using Dravirel.Inventory;
using Dravirel.MONNetwork;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.UI.Navigation;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    using Scriptable = Dravirel.Item.Scriptable;
    public class UIController_Dungeon : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start, so it stays null until this component has started.
        /// </summary>
        public static UIController_Dungeon Instance;
        /// <summary>
        /// Holds 0 for normal and 1 for heroic. For mythic it holds the manager's key plus one, so
        /// a key of 3 stores 4.
        /// </summary>
        public int currentLevel;
        public RoomCluster currentRoom;
        public string currentId = "none";
        /// <summary>
        /// SetRoom writes index i for each item in the chosen loot list, so this list needs at
        /// least as many visualizers as the longest loot list.
        /// </summary>
        public List<Visualizer_ItemScriptable> loots = new List<Visualizer_ItemScriptable>();
        /// <summary>
        /// The mythic toggle fills one visualizer per affix of the chosen tier and then reads entry
        /// 0, so at least one is needed.
        /// </summary>
        public List<Visualizer_Affix> affixes = new List<Visualizer_Affix>();

        public Toggle normal;

        public TextMeshProUGUI normalRecommendation;
        public Toggle heroic;
        public TextMeshProUGUI heroicRecommendation;
        public Toggle mythic;
        public TextMeshProUGUI mythicRecommendation;
        public Button startButton;

        public Button enterButton;

        public GameObject enterCounterObject;
        public GameObject exitCounterObject;

        public TextMeshProUGUI counterText;

        [Header("Mythic")]
        public GameObject myhticContainer;

        public Image key;
        public TextMeshProUGUI tier;
        public TextMeshProUGUI plus2;
        public TextMeshProUGUI plus1;
        public TextMeshProUGUI minus1;
        public TextMeshProUGUI description;

        private void Start()
        {
            Instance = this;
            startButton.onClick.AddListener
            (
                delegate
                {
                    // Sends whatever SetRoom last stored, which is "none" and the old level if no
                    // cluster matched.
                    MONPlayerLoad.Instance.CmdInitDungeon(currentId, currentLevel);
                    GameMenusController.Instance.Disable(true);
                }
            );
            normal.onValueChanged.AddListener
            (
                delegate (bool state)
                {
                    if (state)
                    {
                        SetRoom(currentId, 0);
                        myhticContainer.SetActive(false);
                    }
                }
            );
            heroic.onValueChanged.AddListener
            (
                delegate (bool state)
                {
                    if (state)
                    {
                        SetRoom(currentId, 1);
                        myhticContainer.SetActive(false);
                    }
                }
            );
            mythic.onValueChanged.AddListener
            (
                delegate (bool state)
                {
                    if (state)
                    {
                        myhticContainer.SetActive(true);
                        // SetRoom receives key + 1. Any value above 1 takes the default branch, so
                        // key 2 gives currentLevel 3, shows the heroic loot, and uses affix set 3.
                        int key = RoomClusterManager.Instance.GetKey(currentId);
                        SetRoom(currentId, key + 1);
                        this.key.sprite = currentRoom.bossKey;
                        tier.text = InternationalizationManager.GetString("rank") + " " + key;
                        // Shown times subtract each threshold from the mythic time, so a
                        // mythicTime of 30 and a timeToPlus2 of 10 displays "20 min".
                        plus2.text = currentRoom.mythicTime - currentRoom.timeToPlus2 + " min";
                        plus1.text = currentRoom.mythicTime - currentRoom.timeToPlus1 + " min";
                        minus1.text = currentRoom.mythicTime + "min";
                        // Uses the same key + 1 index as the level. Each affix visualizer is
                        // pointed at the shared description label so it can write to it.
                        for (int i = 0; i < currentRoom.affixes[key + 1].affixes.Count; i++)
                        {
                            affixes[i].affix = currentRoom.affixes[key + 1].affixes[i];
                            affixes[i].description = description;
                        }
                        // The description starts with the first affix's text.
                        description.text = InternationalizationManager.GetString(affixes[0].affix.translationId, 1);
                    }
                }
            );
            enterButton.onClick.AddListener
            (
                delegate
                {
                    // Travels to the manager's current cluster entry point, not to currentRoom.
                    Passport.Instance.RequestTravel(RoomClusterManager.Instance.currentCluster.entryPoint, "none");
                    GameMenusController.Instance.Disable(true);
                }
            );

            // Closing any menu hides the mythic panel. It reappears only when the mythic toggle is
            // turned on again.
            GameMenusController.Instance.uiClosed += delegate
            {
                myhticContainer.SetActive(false);
            };
        }

        private void Update()
        {
            // Skips the frame until the manager exists.
            if (RoomClusterManager.Instance == null) return;

            // The entry countdown wins over the exit countdown. Any negative counter counts as
            // inactive, so a counter of 5 shows "5" and -1 hides the object.
            if (RoomClusterManager.Instance.currentCluster != null && RoomClusterManager.Instance.currentCluster.counter >= 0)
            {
                enterCounterObject.SetActive(true);
                exitCounterObject.SetActive(false);

                counterText.text = RoomClusterManager.Instance.currentCluster.counter.ToString();
            }
            else if (RoomClusterManager.Instance.exitCounter >= 0)
            {
                enterCounterObject.SetActive(false);
                exitCounterObject.SetActive(true);

                counterText.text = RoomClusterManager.Instance.exitCounter.ToString();
            }
            else
            {
                exitCounterObject.SetActive(false);
                enterCounterObject.SetActive(false);
                counterText.text = "";
            }
        }

        public void SetRoom(string id, int level)
        {
            // Clearing first means slots left over from a longer previous loot list do not keep
            // stale items.
            SetNone();

            currentId = id;
            currentRoom = RoomClusterManager.Instance.clusters.FirstOrDefault((RoomCluster r) => r.id.Equals(currentId));
            if (currentRoom == null)
            {
                // Called again because currentId was already overwritten with the unknown id; this
                // puts it back to "none".
                SetNone();
                return;
            }

            List<Scriptable.Item> list;
            switch (level)
            {
                // Mythic levels land here. They show heroic loot but keep their own level number
                // for the start button.
                default:
                    list = currentRoom.heroicLoots;
                    currentLevel = level;
                    break;
                case 0:
                    list = currentRoom.normalLoots;
                    currentLevel = 0;
                    break;
                case 1:
                    list = currentRoom.heroicLoots;
                    currentLevel = 1;
                    break;
            }
            for (int i = 0; i < list.Count; i++)
            {
                loots[i].item = list[i];
            }
            normalRecommendation.text = (InternationalizationManager.GetString("level") + " " + currentRoom.normalRecommendation.level + " / " + $"Tier {currentRoom.normalRecommendation.tier}");
            heroicRecommendation.text = (InternationalizationManager.GetString("level") + " " + currentRoom.heroicRecommendation.level + " / " + $"Tier {currentRoom.heroicRecommendation.tier}");
            mythicRecommendation.text = (InternationalizationManager.GetString("level") + " " + currentRoom.mythicRecommendation.level + " / " + $"Tier {currentRoom.mythicRecommendation.tier}");

            // Writes the same three texts again after 0.75 s, using the cluster passed in at this
            // call. Each call starts a new coroutine and earlier ones are not stopped.
            StartCoroutine(SetRecomendations(currentRoom));
        }

        private IEnumerator SetRecomendations(RoomCluster currentRoom)
        {
            yield return new WaitForSeconds(0.75f);
            normalRecommendation.text = (InternationalizationManager.GetString("level") + " " + currentRoom.normalRecommendation.level + " / " + $"Tier {currentRoom.normalRecommendation.tier}");
            heroicRecommendation.text = (InternationalizationManager.GetString("level") + " " + currentRoom.heroicRecommendation.level + " / " + $"Tier {currentRoom.heroicRecommendation.tier}");
            mythicRecommendation.text = (InternationalizationManager.GetString("level") + " " + currentRoom.mythicRecommendation.level + " / " + $"Tier {currentRoom.mythicRecommendation.tier}");
        }

        /// <summary>
        /// Clears the id, the cluster and every loot slot. currentLevel is left unchanged.
        /// </summary>
        public void SetNone()
        {
            currentId = "none";
            currentRoom = null;
            foreach (Visualizer_ItemScriptable loot in loots)
            {
                loot.item = null;
            }
        }
    }
}
