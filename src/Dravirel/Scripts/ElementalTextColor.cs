/*
 * Pairs an Elements value with a Color in one serializable entry.
 */
using Dravirel.RPG;
using System;
using UnityEngine;

namespace Dravirel.Scripts
{
    [Serializable]
    public struct ElementalTextColor
    {
        public Elements element;
        public Color color;
    }
}
