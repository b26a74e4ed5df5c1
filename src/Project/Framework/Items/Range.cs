using System;

namespace Project.Framework.Items
{
    /// <summary>
    /// Bounds of the random impulse a dropped item gets on one axis.
    /// </summary>
    [Serializable]
    public struct Range
    {
        public float min;
        public float max;
    }
}
