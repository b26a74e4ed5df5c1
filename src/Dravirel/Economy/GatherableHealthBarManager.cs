/*
 * Spawns a pooled floating health bar on the in-game canvas when the object starts, and wires the
 * sibling Gatherable's hit and death events into that bar, which is handed the pivot transform and
 * a level of 0.
 */
using Lean.Pool;
using Dravirel.UI.RPG;
using UnityEngine;

namespace Dravirel.Economy
{
    public class GatherableHealthBarManager : MonoBehaviour
    {
        public Transform pivot;

        public Gatherable _health;
        
        void Start()
        {
            _health = GetComponent<Gatherable>();

            var hud = LeanPool.Spawn(CombatUIConfig.Instance.GatheringHPBar, CombatUIConfig.Instance.IngameCanvas, false);

            var costumHPBar = hud.GetComponent<FloatingHealthBar>();

            costumHPBar.Initialized(pivot);

            _health.OnHit += costumHPBar.OnHPChange;

            _health.OnDeath += costumHPBar.OnDeath;
            
            costumHPBar.level = 0;
        }
        
        void Update()
        {
        }
    }
}
