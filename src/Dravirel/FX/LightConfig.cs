using System;
using UnityEngine;

namespace Dravirel.FX
{
    /// <summary>
    /// Target intensity and colour of one light in a day phase, with the fraction of the
    /// remaining gap each closes per frame (1 jumps at once).
    /// </summary>
    [Serializable]
    public class LightConfig
    {
        public float intensity = 1f;
        public Color color = Color.white;
        [Range(0, 1)] public float intensityTransitionTime = 0.1f;
        [Range(0, 1)] public float colorTransitionTime = 0.1f;
    }
}
