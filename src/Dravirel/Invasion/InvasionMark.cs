/*
 * Ties one spawned invasion mob to the invasion's HP pool. When the mob dies, its HP value is
 * removed from InvasionManager.
 */
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Invasion
{
    public class InvasionMark : MonoBehaviour
    {
        public float HP;
        private IHealth _health;
        
        private void Start()
        {
            // Requires an IHealth on the same object and subscribes in Start, so deaths that
            // happen before Start are not counted.
            _health = GetComponent<IHealth>();
            _health.OnDeath += HealthOnOnDeath;
        }

        private void HealthOnOnDeath(float normalized, float amount, float max, float normalizedshell)
        {
            InvasionManager.Instance.RemoveHP(HP);
        }
        private void Update()
        {
           
        }
    }
}
