/*
 * Advances the phase sequence on a wall-clock timer. Start creates its helpers and, unless phasing
 * is locked or already initialized, begins at phase 0 with an end time timeToComplete minutes from
 * now. Each frame it locks once the last phase is reached. Otherwise, when the minute passer
 * reports a tick and the end time is due, it moves to the next phase and sets a new end time. All
 * phase state is written to the sibling PhaseStateProvider.
 */
using System;
using UnityEngine;

namespace Dravirel.Economy
{
    public class Phasing : MonoBehaviour
    {
        public DateTime nextPhaseTime;
        /// <summary>
        /// Once true, PhaseManagement returns at once; it is set when phaseIndex reaches the last
        /// entry in the list.
        /// </summary>
        public bool lockPhasing = false;
        public bool initialized = false;

        PhaseProvider _phaseProvider;
        PhaseStateProvider _phaseStateProvider;

        ITimerPasserProvider _timerPasser;
        ICooldownCalculator _phaseCooldownCalculator;

        void Start()
        {
            GetComponents();

            // Setting initialized before Start skips the reset to phase 0, leaving the current
            // state in place.
            if (!lockPhasing && !initialized)
            {
                StartingPhasingFromTheFirstPhase();
            }
        }

        void Update()
        {
            PhaseManagement();
        }

        void PhaseManagement()
        {
            if (lockPhasing)
            {
                return;
            }

            // Runs before the time check: with 3 phases, phaseIndex 2 sets the lock and the last
            // phase never advances.
            CheckIfIsTheLastPhaseAndLock();

            // The end-time comparison only runs on frames where _timerPasser reports that time has
            // passed.
            if (!_timerPasser.TimePassed())
            {
                return;
            }

            if (_phaseCooldownCalculator.CheckIfTimeHasPassed(nextPhaseTime))
            {
                StartTheNextPhase();
            }
        }

        public void StartingPhasingFromTheFirstPhase()
        {
            StartPhasing(0);
            initialized = true;
        }

        public void StartTheNextPhase()
        {
            if (_phaseStateProvider.nextPhase != null)
            {
                // previousPhase is only set on this path; StartingPhasingFromTheFirstPhase leaves
                // it unchanged.
                _phaseStateProvider.previousPhase = _phaseStateProvider.currentPhase;
                StartPhasing(_phaseStateProvider.phaseIndex + 1);
            }
        }

        public void StartPhasing(int phaseIndex)
        {
            // phaseIndex must be inside the list or the indexer throws; an empty list fails at
            // index 0.
            _phaseStateProvider.currentPhase = _phaseProvider.phases[phaseIndex];
            _phaseStateProvider.phaseIndex = phaseIndex;

            GetNextPhase(phaseIndex);
            nextPhaseTime = _phaseCooldownCalculator.CalculateEndTime(_phaseStateProvider.currentPhase.timeToComplete);
        }

        void GetNextPhase(int currentPhaseIndex)
        {
            _phaseStateProvider.nextPhase = HasNextPhase(currentPhaseIndex) ? _phaseProvider.phases[currentPhaseIndex + 1] : null;
        }

        bool HasNextPhase(int currentPhaseIndex)
        {
            // A next phase exists while the index is at most Count minus 2: with 4 phases, indices
            // 0 to 2 have one and 3 does not.
            return currentPhaseIndex <= _phaseProvider.phases.Count - 2;
        }

        void CheckIfIsTheLastPhaseAndLock()
        {
            if (_phaseStateProvider.phaseIndex >= _phaseProvider.phases.Count - 1)
            {
                lockPhasing = true;
            }
        }

        void GetComponents()
        {
            // A new passer is created and started each time Start runs, so it is not shared with
            // other components.
            _timerPasser = new DateTimeMinutePasser();
            _timerPasser.StartTimerPasser();
            _phaseProvider = GetComponent<PhaseProvider>();
            _phaseStateProvider = GetComponent<PhaseStateProvider>();
            _phaseCooldownCalculator = new Dravirel.Economy.PhaseCooldownProvider();
        }
    }
}
