using UnityEngine;

namespace Dravirel.Helpers
{
    public static class PXVector3
    {
        /// <summary>
        /// Drops z: the point on the 2D plane.
        /// </summary>
        public static Vector2 To2D(this Vector3 vector)
        {
            return new Vector2(vector.x, vector.y);
        }
    }
}
