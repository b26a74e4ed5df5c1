/*
 * Tracks which phase of the day is active and which lighting configuration belongs to it. The
 * starting phase is applied in Start through SetPhase, and the public Set methods can switch the
 * phase later. Each Set method keeps currentPhase and currentDayPhase in step by writing both
 * together.
 */
using UnityEngine;
using Dravirel.FX;
using Dravirel.Time;
using Dravirel.Singletons;

namespace Dravirel.DayCycle
{
    public class DayPhases : MonoBehaviour
    {
        [Header("Phases")]
        public DayPhase startPhase = DayPhase.Morning;
        /// <summary>
        /// Reflects the phase last applied by one of the Set methods, not the value of startPhase.
        /// </summary>
        public DayPhase currentPhase;

        [Header("Phases configs")]
        public DayPhaseConfig morning;
        public DayPhaseConfig afternoon;
        public DayPhaseConfig Night;

        private DayPhaseConfig currentDayPhase;

        private LightConfig tempLightConfig;

        private void Start()
        {
            SetPhase(startPhase);
        }

        private void Transition()
        {
            
        }

        /// <summary>
        /// AllDay and any value outside the enum fall through to morning, so the phase always ends
        /// up as one of the three concrete ones.
        /// </summary>
        private void SetPhase(DayPhase phase)
        {
            switch (phase)
            {
                case DayPhase.Morning: SetMorning();
                    break;
                case DayPhase.Afternoon: SetAfternoon();
                    break;
                case DayPhase.Night: SetNight();
                    break;
                default: SetMorning();
                    break;
            }
        }

        public void SetMorning()
        {
            currentDayPhase = morning;
            currentPhase = DayPhase.Morning;
        }

        public void SetAfternoon()
        {
            currentDayPhase = afternoon;
            currentPhase = DayPhase.Afternoon;
        }

        public void SetNight()
        {
            currentDayPhase = Night;
            currentPhase = DayPhase.Night;
        }

        /// <summary>
        /// Groups the light settings for one phase; morning, afternoon and Night each hold one of
        /// these.
        /// </summary>
        [System.Serializable]
        public struct DayPhaseConfig
        {
            public LightConfig[] lights;
        }
    }

    public enum DayPhase
    {
        Morning,
        Afternoon,
        Night,
        AllDay
    }
}
