/*
 * Applies a knockback impulse: ApplyForce stops the body's linear and angular motion, waits 0.025
 * seconds, then adds force as an impulse, so the push does not combine with earlier movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Combat.Utils
{
    public class CombatForce : MonoBehaviour
    {
        private Rigidbody2D _rigidbody2D;
        public Vector2 force;

        private void Start()
        {
            _rigidbody2D = GetComponent<Rigidbody2D>();
        }

        public void ApplyForce()
        {
            StartCoroutine(ForceRoutine());
        }

        public IEnumerator ForceRoutine()
        {
            _rigidbody2D.velocity = Vector2.zero;
            _rigidbody2D.angularVelocity = 0;

            yield return new WaitForSeconds(0.025f);
            _rigidbody2D.AddForce(force, ForceMode2D.Impulse);
        }
    }
}
