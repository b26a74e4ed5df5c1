/*
 * Builds a bestiary list of mob visualizers from the spawn data of a fixed set of rooms, and shows
 * details for whichever entry has UI focus. Start walks the room-to-group table and adds one
 * visualizer per enemy and group. It collects corruption mobs separately, appends them as group
 * 14, and then points the first selection at the first entry. Update reads the selected visualizer
 * each frame and fills in the name, sprite, killed marker, name color and loot slots.
 */
using System.Collections.Generic;
using System.Linq;
using TordeVel.Internationalization;
using Dravirel.Economy;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.SpawnSystem;
using Dravirel.UI.General;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    public class UIController_Bestiary : MonoBehaviour
    {
        #region Properties
        public RoomList roomList;
        public GameObject visualizerPrefab;
        public GameObject mobContainer;
        
        public TextMeshProUGUI mobName;
        public Image mobSprite;
        public GameObject killed;

        public SetSelectedOnEnable firstSelected;

        public List<Visualizer_Mob> mobs = new List<Visualizer_Mob>();
        /// <summary>
        /// Keyed by the mob prefab, so a corruption mob that spawns in several rooms is stored
        /// once, with the spawn data from the first room that listed it.
        /// </summary>
        public Dictionary<GameObject, MobSpawnData> corruptionMobs = new Dictionary<GameObject, MobSpawnData>();
        /// <summary>
        /// Pre-placed loot slots that Update fills in order; there must be at least as many slots
        /// as the largest loot list of any shown mob.
        /// </summary>
        public List<Visualizer_ItemScriptable> loot = new List<Visualizer_ItemScriptable>();

        /// <summary>
        /// Maps a room id to a group number. Rooms that share a number form one group, so an enemy
        /// found in both f0 and f1 gets one entry, while one found in f0 and f3 gets two, tagged 1
        /// and 2.
        /// </summary>
        private Dictionary<string, int> biomes = new Dictionary<string, int>
        {
            { "f0", 1 },
            { "f1", 1 },
            { "f2", 1 },
            { "f3", 2 },
            { "f4", 2 },
            
            { "s1", 3 },
            { "s2", 3 },
            
            { "d1", 4 },
            { "d2", 4 },
            { "d3", 4 },
            
            { "j1", 5 },
            { "j2", 5 },
            
            { "b1", 6 },
            
            { "fi1", 7 },
            
            { "m2", 8 },
            
            { "i1", 9 },
            { "i2", 9 },
            
            { "o1", 10 },
            { "o2", 11 },
            
            { "fl1", 12 },
            
            { "h1", 13 }
        };
        #endregion
        
        #region Lifecycle
        private void Start()
        {
            foreach (var biome in biomes)
            {
                AddToList(biome.Key, biome.Value);
            }
            
            // Must run after every AddToList call, because those calls are what fill
            // corruptionMobs.
            AddCorruption();

            // Assumes at least one visualizer was created above.
            firstSelected.select = mobs[0].gameObject;
        }
        #endregion
        
        #region Methods
        public void AddToList(string map, int index)
        {
            // Each id in biomes must exist in roomList, since GetMobList returns null for an
            // unknown id.
            foreach (MobSpawnData data in GetMobList(map))
            {
                if (data.mob.GetComponent<Archetypes>().isACorruptionMob)
                {
                    if(!corruptionMobs.ContainsKey(data.mob))
                        corruptionMobs.Add(data.mob, data);
                    
                    continue;
                }

                // Skips the mob only when an entry with the same translationId already sits in
                // this same group; the same enemy in another group gets its own entry.
                if (mobs.FirstOrDefault(m => m.enemy.translationId.Equals(data.mob.GetComponent<Enemy>().translationId) && m.index == index) == null)
                    InstantiateVisualizer(data, index);
            }
        }

        public void AddCorruption()
        {
            foreach (var corruptionMob in corruptionMobs.Distinct())
            {
                // Group 14 follows the highest biome group (13), so corruption mobs form their own
                // trailing group.
                InstantiateVisualizer(corruptionMob.Value, 14);
            }
        }

        public void InstantiateVisualizer(MobSpawnData data, int index)
        {
            var o = Instantiate(visualizerPrefab, mobContainer.transform);

            var mob = o.GetComponent<Visualizer_Mob>();
            
            mob.Init(data);

            // The sibling index grows with the count of entries already made; for example, the
            // fifth entry, in group 2, gets 2 + 4 = 6.
            mob.transform.SetSiblingIndex(index + mobs.Count);
            mob.index = index;
            
            mobs.Add(mob);
        }
        
        public List<MobSpawnData> GetMobList(string roomId)
        {
            var room = roomList.rooms.FirstOrDefault(r => r.id.Equals(roomId));
            // The null-conditional yields null for an unknown id instead of throwing.
            return room?.prefab.GetComponent<RoomData>().spawnData.mobs;
        }

        public List<LootSet> GetMobLoot(MobSpawnData m)
        {
            return m.mob.GetComponent<MobLoot>().loot;
        }
        #endregion
        #region Loops
        
        private void Update()
        {
            if (EventSystem.current == null)
                return;

            var buffer = EventSystem.current.currentSelectedGameObject;

            // Only a focused object carrying a Visualizer_Mob updates the panel; otherwise the
            // last shown mob stays on screen.
            if (buffer == null || buffer.GetComponent<Visualizer_Mob>() == null)
                return;

            var visualizer = buffer.GetComponent<Visualizer_Mob>();

            // Looks up the translated name by translationId, with the enemy's defaultName as the
            // fallback.
            mobName.text = InternationalizationManager.GetString(visualizer.enemy.translationId, 0, visualizer.enemy.defaultName);
            mobSprite.sprite = visualizer.spriteRenderer.sprite;

            Color c = new Color();
            
            // An entry in the save's bestiary stats for this translationId counts as killed, which
            // shows the killed marker and picks one of the two name colors.
            if (NoyahSave.Instance.achievementStats.bestiary.ContainsKey(visualizer.enemy.translationId))
            {
                killed.SetActive(true);
                ColorUtility.TryParseHtmlString("#AA7C55", out c);
            }
            else
            {
                killed.SetActive(false);
                ColorUtility.TryParseHtmlString("#905748", out c);
            }

            mobName.color = c;

            var list = GetMobLoot(visualizer.data);

            // x carries over from the first loop into the second: with 3 loot sets and 5 slots,
            // slots 0 to 2 get items and slots 3 to 4 are hidden.
            int x = 0;
            for (; x < list.Count; x++)
            {
                loot[x].item = list[x].item;
                loot[x].gameObject.SetActive(true);
            }

            for (; x < loot.Count; x++)
            {
                loot[x].gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
