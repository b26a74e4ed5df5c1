/*
 * Enables or disables the vendor's own Collider2D each frame based on what its RangeSensor2D sees.
 * During an invasion the collider is switched off. Otherwise, while anything is detected, it is
 * off when a detected object carries EnemyHealth and on when none does. With nothing detected, or
 * no InvasionManager, the collider keeps its last state.
 */
using System.Linq;
using SensorToolkit;
using UnityEngine;
using Dravirel.Invasion;
using Dravirel.Item.Scriptable;
using Dravirel.RPG.Enemies;

namespace Dravirel.Vendor
{
    public class VendorList : MonoBehaviour
    {
        public SellList list;

        private RangeSensor2D _rangeSensor2D;
        private Collider2D _collider;

        private void Start()
        {
            _collider = GetComponent<Collider2D>();
            _rangeSensor2D = GetComponent<RangeSensor2D>();
        }

        private void Update()
        {
            if (InvasionManager.Instance == null)
            {
                return;
            }

            if (InvasionManager.Instance.invasionInProgress)
            {
                if (_collider != null)
                {
                    _collider.enabled = false;
                }

                return;
            }
            
            // After an invasion the collider stays off until the sensor detects at least one
            // object and none of them is an enemy.
            if (_rangeSensor2D != null && _rangeSensor2D.DetectedObjects.Count > 0)
            {
                // Switched on when no detected object has EnemyHealth, and off when one does.
                if (_rangeSensor2D.DetectedObjects.FirstOrDefault(o => o.GetComponent<EnemyHealth>()) != null)
                {
                    if (_collider != null)
                    {
                        _collider.enabled = false;
                        return;
                    }
                }
                else
                {
                    if (_collider != null)
                    {
                        _collider.enabled = true;
                    }
                }
            }
        }
    }
}
