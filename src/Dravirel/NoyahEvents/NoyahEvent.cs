/*
 * Data asset describing one world event: its key, lighting per day phase, music and ambience
 * clips, a particle prefab, spawn settings and buffs.
 */
using System.Collections.Generic;
using Dravirel.Buff.Scriptable;
using static Dravirel.DayCycle.DayPhases;
using Dravirel.Scriptable;
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.NoyahEvents {
    [CreateAssetMenu(fileName = "new NoyahEvent", menuName = "Event/New Event", order = 0)]
    public class NoyahEvent : ScriptableObject {
        /// <summary>
        /// EventManager.SetEvent finds an event by an exact, case-sensitive match on this key.
        /// </summary>
        public string eventKey;

        [Header("Light color (GROUND|HERO|PARALLAX)")]
        public DayPhaseConfig morning;

        public DayPhaseConfig afternoon;

        public DayPhaseConfig night;

        [Header("Sounds")]
        public AudioClip dayMusic;

        public AudioClip dayAmbient;

        public AudioClip nightMusic;

        public AudioClip nightAmbient;

        [Header("Particles")]
        public GameObject particles;

        [Header("Spawn Settings")]
        public SpawnSettings spawnSettings;

        [Header("Buffs")]
        public List<Buff.Scriptable.Buff> buffs;
    }
}
