/*
 * Each frame, shifts the object opposite to the mouse's movement by the mouse delta times scale /
 * 10000. The first frame only records the position, so there is no jump.
 */
using UnityEngine;

namespace Dravirel.UI.Mouse
{
    public class MouseResponsive : MonoBehaviour
    {
        public float scale;

        private Vector3 positionBuffer;
        private bool started;

        private void Update()
        {
            Vector3 mousePosition = Input.mousePosition;
            if (positionBuffer != mousePosition && started)
                transform.position += (positionBuffer - mousePosition) * (scale / 10000f);
            started = true;
            positionBuffer = mousePosition;
        }
    }
}
