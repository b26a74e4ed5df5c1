/*
 * Shared phase state: the previous, current and next phases and the current index, written by
 * Phasing and PhaseStateHolder and read by PhaseObjectActivator.
 */
using UnityEngine;

namespace Dravirel.Economy
{
    public class PhaseStateProvider : MonoBehaviour
    {
        public GatheringPhases previousPhase;
        public GatheringPhases currentPhase;
        public GatheringPhases nextPhase;

        public int phaseIndex;
        public PhaseProvider phasesProvider;

        void Start()
        {
            GetPhasesProvider();

        }

        /// <summary>
        /// Looks on the same object only when nothing is assigned, so a reference set in the
        /// inspector is kept.
        /// </summary>
        public void GetPhasesProvider()
        {
            if (phasesProvider == null)
            {
                phasesProvider = GetComponent<PhaseProvider>();
            }
        }
    }
}
