/*
 * Shows the objects of the active gathering phase. Start hides the day and night objects of every
 * phase, one phase per frame. Update then reads phaseIndex from the sibling PhaseStateProvider,
 * and when it differs from _previousPhaseIndex it hides the previous phase's objects and shows the
 * current one's.
 */
using System.Collections;
using UnityEngine;

namespace Dravirel.Economy
{
    public class PhaseObjectActivator : MonoBehaviour, IPhaseObjectActivator
    {
        public PhaseProvider PhaseProvider { get; set; }
        public PhaseStateProvider PhaseStateProvider { get; set; }

        int _currentPhaseIndex;
        int _previousPhaseIndex;

        void Start()
        {
            PhaseProvider = GetComponent<PhaseProvider>();
            PhaseStateProvider = GetComponent<PhaseStateProvider>();
            // Both start at -1, the value used for no phase.
            _previousPhaseIndex = -1;
            _currentPhaseIndex = -1;
            StartCoroutine(nameof(DeactivateAll));
        }

        void Update()
        {
            UpdateCurrentPhase();

            if (_currentPhaseIndex != _previousPhaseIndex)
            {
                ActivateCurrentPhaseObject();
            }
        }

        void UpdateCurrentPhase()
        {
            _currentPhaseIndex = PhaseStateProvider.phaseIndex;
        }

        public void ActivateCurrentPhaseObject()
        {
            // Hiding before showing means that when previous and current are the same phase, its
            // objects end up shown.
            SetPhaseObjectStatus(PhaseStateProvider.previousPhase, false);
            SetPhaseObjectStatus(PhaseStateProvider.currentPhase, true);
        }

        IEnumerator DeactivateAll()
        {
            for (int i = 0; i < PhaseProvider.phases.Count; i++)
            {
                SetPhaseObjectStatus(PhaseProvider.phases[i], false);
                // Yields after each phase, so hiding everything takes one frame per phase.
                yield return null;
            }
        }

        void SetPhaseObjectStatus(GatheringPhases phase, bool status)
        {
            // A null phase or a missing prefab is skipped.
            if (phase != null)
            {
                if (phase.dayPrefab != null)
                {
                    phase.dayPrefab.SetActive(status);
                }

                if (phase.nightPrefab != null)
                {
                    phase.nightPrefab.SetActive(status);
                }
            }
        }
    }
}
