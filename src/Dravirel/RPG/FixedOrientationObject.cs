using UnityEngine;

namespace Dravirel.RPG
{
    /// <summary>
    /// Keeps an effect facing one way whatever way its parent faces: the parent turns by flipping the
    /// sign of its x scale, and Revert gives this object the same sign, so the two flips cancel out.
    /// </summary>
    public class FixedOrientationObject : MonoBehaviour
    {
        // The object's own x scale, without sign.
        public float scale = 1f;
        // The object whose facing is cancelled; set by the owner when the effect is made.
        public GameObject parent;

        public void Revert()
        {
            if (parent == null) return;
            float sign = parent.transform.lossyScale.x < 0f ? -1f : 1f;
            Vector3 local = transform.localScale;
            transform.localScale = new Vector3(Mathf.Abs(scale) * sign, local.y, local.z);
        }
    }
}
