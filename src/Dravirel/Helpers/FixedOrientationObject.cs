using UnityEngine;

namespace Dravirel.Helpers
{
    /// <summary>
    /// Keeps an effect facing the same way in the world while it rides on a parent that flips by
    /// negating its x scale: Revert gives the object an x scale of scale with the parent's sign,
    /// so the two flips cancel.
    /// </summary>
    public class FixedOrientationObject : MonoBehaviour
    {
        /// <summary>
        /// The object's own x scale, as it faces unflipped.
        /// </summary>
        public float scale = 1f;

        public GameObject parent;

        public void Revert()
        {
            if (parent == null)
                return;

            float sign = parent.transform.localScale.x < 0f ? -1f : 1f;
            Vector3 local = transform.localScale;
            transform.localScale = new Vector3(Mathf.Abs(scale) * sign, local.y, local.z);
        }
    }
}
