/*
 * Defines a serializable enum of grid information value kinds and a sprite paired with an integer
 * weight.
 */
using System;
using UnityEngine.Assertions;

namespace UnityEngine.Tilemaps
{
    [Serializable]
    internal enum GridInformationType
    {
        Integer,
        String,
        Float,
        Double,
        UnityObject,
        Color
    }

    [Serializable]
    public struct WeightedSprite
    {
        public Sprite Sprite;
        public int Weight;
    }
}
