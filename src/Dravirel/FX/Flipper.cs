/*
 * Each frame, mirrors the x scale of this object and of its direct children to match the sign of
 * the parent's x scale, keeping every magnitude.
 */
using UnityEngine;

namespace Dravirel.FX {
    public class Flipper : MonoBehaviour {
        public Transform parent;

        void Update() {
            // A parent x of exactly 0 counts as positive, and grandchildren are not touched.
            if (parent.localScale.x < 0) {
                FlipNegative(transform.gameObject.transform);
                for (int i = 0; i < transform.childCount; i++) {
                    FlipNegative(transform.GetChild(i));
                }
            }
            else {
                FlipPositive(transform.gameObject.transform);
                for (int i = 0; i < transform.childCount; i++) {
                    FlipPositive(transform.GetChild(i));
                }
            }
        }

        private void FlipNegative(Transform t) {
            Vector3 theScale = t.localScale;
            // Taking Abs and then negating makes repeated calls harmless: both 0.5 and -0.5 become
            // -0.5.
            theScale.x = Mathf.Abs(theScale.x) * -1;
            t.localScale = theScale;
        }

        private void FlipPositive(Transform t) {
            Vector3 theScale = t.localScale;
            theScale.x = Mathf.Abs(theScale.x);
            t.localScale = theScale;
        }
    }
}
