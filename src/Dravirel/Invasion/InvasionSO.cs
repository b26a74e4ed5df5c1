/*
 * Serializable invasion data. InvasionState records a day counter and a finished flag.
 * InvasionData holds a corruption-scaled HP curve, the mob spawn list, the minimum corruption
 * level needed to start, and wave pacing values.
 */
using System.Collections.Generic;
using Dravirel.Corruption;
using Dravirel.SpawnSystem;
using UnityEngine;

namespace Dravirel.Invasion
{
    [System.Serializable]
    public class InvasionState
    {
        public int day;
        public bool isFinished;
    }


    [System.Serializable]
    public class InvasionData
    {
        /// <summary>
        /// Evaluates the HP curve at the current corruption level, so level 2 yields 5000 and level
        /// 5 yields 15000.
        /// </summary>
        public float MaxHP { get { return HP.Evaluate(CorruptionManager.Instance.CurrentLevel); }}
        
        [Header("HP Curve - Scales With Corruption Level")]
        public AnimationCurve HP = new AnimationCurve(new Keyframe(0, 1250f), new Keyframe(1, 3000f), new Keyframe(2, 5000f), new Keyframe(3, 8000f), new Keyframe(4, 10000f), new Keyframe(5, 15000f) );
        
        public bool IsAbleToStart { get { return minimumCorruptionLevel <= CorruptionManager.Instance.CurrentLevel; }}
        public List<MobSpawnData> mobs = new List<MobSpawnData>();
        public int minimumCorruptionLevel = 1;

        [Header("Wave")]
        public float waveInterval = 10f;
        public int maxCurrentMobs = 10;
        public int mobsPerWave = 2;
    }
}
