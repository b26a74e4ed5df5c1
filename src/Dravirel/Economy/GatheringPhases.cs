/*
 * Inspector data for one gathering phase: its duration in minutes, the day and night objects
 * toggled with it, and its events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lean.Pool;

namespace Dravirel.Economy
{
    [Serializable]
    public class GatheringPhases
    {
        public string name;
        public int timeToComplete;
        public GameObject dayPrefab;
        public GameObject nightPrefab;

        public List<EventGatheringPhases> events = new List<EventGatheringPhases>();
    }
}
