/*
 * Pushes a networked unit by tweening its transform with DOTween and tracks whether a push is
 * running, so that other code can cut it short with StopKnockback. At start, the owning client or
 * the server places two collision-fixer children on the sides of the collider.
 */
using UnityEngine;
using Mirror;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace Dravirel.DefinitiveCombat {
    public class Knockback : NetworkBehaviour {
        private Transform _transform;
        public bool isKnockbacking;
        public bool immune;
        private Collider2D _collider2D;
        
        public void Start() {
            _transform = GetComponent<Transform>();
            _collider2D = GetComponent<Collider2D>();

            // Limits runs on the owner or on the server; other clients get no fixers.
            if (hasAuthority) {
                Limits();
            } else {
                if (isServer) {
                    Limits();
                }
            }
        }

        #region Encapsulation
        private void Limits() {
            // Both fixers sit at the collider's mid-height on its left and right edges.
            var center = _collider2D.bounds.center;
            var min = _collider2D.bounds.min;
            var max = _collider2D.bounds.max;

            Vector2 pointA = new Vector2(min.x, center.y);
            Vector2 pointB = new Vector2(max.x, center.y);

            var fx = Instantiate(Singletons.AccessUtility.MistsOfNoyah.CollisionFixer, this.transform);
            fx.transform.position = pointA;

            var fx2 = Instantiate(Singletons.AccessUtility.MistsOfNoyah.CollisionFixer, this.transform);
            fx2.transform.position = pointB;
        }
        #endregion
        
        TweenerCore<Vector3,Vector3,VectorOptions> knockbackTween;
        /// <summary>
        /// Apply a knockback by dir2d
        /// </summary>
        /// <param name="dir2d"></param>
        /// <param name="duration"></param>
        /// <param name="magnitude"></param>
        public void ApplyKnockback(Vector2 dir2d, float duration, float magnitude) {
            // An immune unit ignores the call entirely, and any push already running continues.
            if (immune) return;

            if (knockbackTween != null && knockbackTween.IsActive()) knockbackTween.Kill();
            knockbackTween = null;
            // A new push kills a running one, so only one tween moves the transform at a time.
            knockbackTween = _transform.DOMove(
                (Vector2)this.transform.position + (dir2d * magnitude),
                duration
            );
            // The target is the current position plus dir2d times magnitude, with z set to 0. For
            // example, from (2,5) with dir (1,0) and magnitude 3, the unit moves to (5,5) over
            // duration seconds.
            isKnockbacking = true;
            // The flag clears only when the tween runs to its end.
            knockbackTween.onComplete += KnockbackDeactive;
        }

        public void StopKnockback() {
            // Killing a tween without completing it does not fire onComplete, so the flag is
            // cleared here. The call does nothing once the flag is already false.
            if (knockbackTween != null && isKnockbacking) {
                knockbackTween.Kill();
                isKnockbacking = false;
            }
        }

        public void KnockbackDeactive() {
            isKnockbacking = false;
        }
    }
}
