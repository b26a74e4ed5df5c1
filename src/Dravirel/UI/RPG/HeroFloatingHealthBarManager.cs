/*
 * Spawns one pooled floating bar for each hero and ties it to that hero's health. The client with
 * authority gets the personal bar with its level number hidden; every other client gets the hero
 * bar showing the hero's level. OnDestroy unsubscribes the handler and despawns the bar.
 */
using Lean.Pool;
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using Dravirel.RPG;

namespace Dravirel.UI.RPG {
    public class HeroFloatingHealthBarManager : NetworkBehaviour {
        public Transform pivot; 
        public IHealth _health;
        Level _level;
        FloatingHealthBar _bar;
        
        // Start is called before the first frame update
        void Start() {
            _health = GetComponent<IHealth>();
            _level = GetComponent<Level>();
            // Authority marks the hero this client controls, so it gets the personal bar layout.
            if (hasAuthority) {

                GameObject _healthBar = LeanPool.Spawn(CombatUIConfig.Instance.PersonalBar, CombatUIConfig.Instance.IngameCanvas);
                FloatingHealthBar bar = _healthBar.GetComponent<FloatingHealthBar>();
                bar.Initialized(pivot);
                _bar = bar;

                _health.OnHPChange += bar.OnHPChange;
                // Level 0 makes FloatingHealthBar hide the level text.
                bar.level = 0;
                return;
            }
            GameObject heroHealthbar = LeanPool.Spawn(CombatUIConfig.Instance.HeroHPBar, CombatUIConfig.Instance.IngameCanvas);
            FloatingHealthBar heroBar = heroHealthbar.GetComponent<FloatingHealthBar>();
            heroBar.Initialized(pivot);
            _bar = heroBar;

            _health.OnHPChange += heroBar.OnHPChange;
            // The level is read only once, at Start.
            heroBar.level = _level.nLevel;
        }
        
        
        // Called every frame
        void Update() {
        }

        void OnDestroy() {
            if (_bar != null) {
                // Unsubscribing before despawning stops this hero's health from driving the pooled
                // bar after it is reused.
                if (_health != null) _health.OnHPChange -= _bar.OnHPChange;
                LeanPool.Despawn(_bar.gameObject);
            }
            _bar = null;
        }
    }
}
