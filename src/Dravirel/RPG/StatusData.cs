/*
 * Serializable status entry with a type, an inspector-ranged value and a time.
 */
using System;
using UnityEngine;

namespace Dravirel.RPG
{
    [Serializable]
    public class StatusData
    {
        public StatusType type;
        [Range(0,1000)]
        public float value;
        public float time;
    }
}
