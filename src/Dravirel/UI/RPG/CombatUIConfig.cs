/*
 * Scene-wide holder for the prefabs and the in-game canvas that combat UI spawns from: health
 * bars, damage popups and loot. Other components read it through the static Instance.
 */
using UnityEngine;

namespace Dravirel.UI.RPG
{
    public class CombatUIConfig : MonoBehaviour
    {
        /// <summary>
        /// Only one reference is kept, so the last object to run Awake wins.
        /// </summary>
        public static CombatUIConfig Instance;
        public GameObject MobHPBar;
        public GameObject HeroHPBar;
        public GameObject GatheringHPBar;
        public GameObject PersonalBar;
        public Transform IngameCanvas;

        [Header("DamagePopups")]
        public GameObject healingDamagePopup;
        public GameObject physicalDamagePopup;
        public GameObject magicalDamagePopup;
        public GameObject criticalDamagePopup;

        [Header("Loot")]
        public GameObject LootPrefab;
        public GameObject ItemEntity;

        void Awake()
        {
            // Instance is set in Awake, so other components can read it in their own Start.
            CombatUIConfig.Instance = this;
        }

        void Update()
        {

        }
    }
}
