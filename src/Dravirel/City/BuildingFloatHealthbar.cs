/*
 * Gives a building a floating health bar. Two seconds after start it finds the building's
 * container and health, and moves the bar pivot to the crystal pivot for crystal buildings. It
 * then takes a bar from the pool under the in-game canvas and forwards health change and death
 * events to it.
 */
using UnityEngine;
using Lean.Pool;
using Dravirel.Buildings;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Dravirel.UI.RPG;

namespace Dravirel.City
{
    public class BuildingFloatHealthbar : MonoBehaviour
    {
        public Transform pivot;
        public Transform crystalPivot;

        public IHealth _health;

        private BuildingContainer _container;
        
        void Start()
        {
            _container = GetComponent<BuildingContainer>();
            _health = GetComponent<IHealth>();
            Invoke("Init", 2f);
        }

        void Init()
        {
            // Looked up again here so that the values present after the delay are used.
            _container = GetComponent<BuildingContainer>();
            _health = GetComponent<IHealth>();
            if (_container != null && _container.isCrystal)
            {
                pivot = crystalPivot;
            }

            var hp = LeanPool.Spawn(CombatUIConfig.Instance.HeroHPBar, CombatUIConfig.Instance.IngameCanvas, false)
                .GetComponent<FloatingHealthBar>();
            
            hp.Initialized(pivot);

            _health.OnHPChange += hp.OnHPChange;
            _health.OnDeath += hp.OnDeath;
        }

        void Update()
        {
        }
    }
}
