/*
 * Attaches one inspector-editable Vector3 offset to a GameObject and has no behavior of its own.
 */
using UnityEngine;

namespace Dravirel
{
    public class CameraOffsetZone : MonoBehaviour
    {
        public Vector3 offset;
    }
}
