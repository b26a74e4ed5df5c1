/*
 * Checks a circle of radius around the object on every physics step. While any collider on the
 * whatIsTarget layers is inside, it raises OnDetectTarget with the first one found, once per step.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.AI.Sensors
{
    [Serializable] public class OnTargetFinded : UnityEvent<Collider2D>
    {

    }
    
    public class RadiusTargeter : MonoBehaviour
    {
        /// <summary>
        /// This buffer is reused on every step, and any hits beyond its 25 slots are dropped.
        /// </summary>
        [SerializeField] private Collider2D[] _targets = new Collider2D[25];
        public float radius;
        public LayerMask whatIsTarget;
        [SerializeField] public OnTargetFinded OnDetectTarget;
        [SerializeField] private bool _drawnArea;

        private void FixedUpdate() 
        {
            Detect();
        }

        void Detect()
        {
            if(Physics2D.OverlapCircleNonAlloc(transform.position, radius, _targets, whatIsTarget) > 0 && OnDetectTarget != null)
            {
                // Only slot 0 is reported, in whatever order the physics query returned the hits.
                OnDetectTarget.Invoke(_targets[0]);
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (_drawnArea)
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawWireSphere(transform.position, radius);
            }
            
        }
    }
}
