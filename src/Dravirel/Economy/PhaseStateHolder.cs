/*
 * Saves and restores a PhaseStateProvider's place in the sequence as three indices: previous,
 * current and next. Save derives them from the provider's phase references and phaseIndex. Load
 * maps them back through the sibling PhaseProvider's list, so the list must keep its order between
 * saving and loading. An index of -1 or one past the end of the list restores as null.
 */
using System;
using Dravirel.Utils;
using UnityEngine;

namespace Dravirel.Economy
{
    public class PhaseStateHolder : IComponentStateHolder
    {
        /// <summary>
        /// Slots are 0 previous, 1 current and 2 next; -1 means none.
        /// </summary>
        int[] _phases = new int[3];
        PhaseStateProvider _provider;

        public void Save(MonoBehaviour component)
        {
            _provider = GetProvider(component);
            if (_provider != null)
            {
                SavePhasesState();
            }
        }

        public void Load(MonoBehaviour component)
        {
            _provider = GetProvider(component);
            if (_provider != null)
            {
                SetPhases(_provider);
            }
        }

        PhaseStateProvider GetProvider(MonoBehaviour component)
        {
            PhaseStateProvider cast;
            // Anything that is not a PhaseStateProvider, null included, yields null, so Save and
            // Load do nothing.
            if (component != null && component is PhaseStateProvider)
            {
                try
                {
                    cast = (PhaseStateProvider)component;
                }
                catch (Exception)
                {
                    Debug.Log("Error during casting of PhaseStateProvider");
                    cast = null;
                }
            }
            else
            {
                return null;
            }

            return cast;
        }

        void SavePhasesState()
        {
            if (_provider == null)
            {
                return;
            }
            if (_provider.currentPhase != null)
            {
                _phases[1] = _provider.phaseIndex;

                if (_provider.previousPhase != null)
                {
                    // Previous is stored as phaseIndex minus 1, not looked up from the reference:
                    // phaseIndex 2 with both neighbours set saves [1, 2, 3], and at index 0 the
                    // slot gets -1.
                    if (_provider.phaseIndex > 0)
                    {
                        _phases[0] = _provider.phaseIndex - 1;
                    }
                    else
                    {
                        _phases[0] = -1;
                    }
                }
                else
                {
                    _phases[0] = -1;
                }

                if (_provider.nextPhase != null)
                {
                    _phases[2] = _provider.phaseIndex + 1;
                }
                else
                {
                    _phases[2] = -1;
                }
            }
            else
            {
                // With no current phase all slots become -1, which restores every reference as
                // null and phaseIndex as -1.
                _phases[0] = -1;
                _phases[1] = -1;
                _phases[2] = -1;
            }
        }

        void SetPhases(PhaseStateProvider provider)
        {
            Debug.Log("Phase 01:" + _phases[0]);
            Debug.Log("Phase 02:" + _phases[1]);
            Debug.Log("Phase 03:" + _phases[2]);

            provider.previousPhase = GetGatheringPhaseOnPhasesList(_phases[0]);
            provider.currentPhase = GetGatheringPhaseOnPhasesList(_phases[1]);
            provider.nextPhase = GetGatheringPhaseOnPhasesList(_phases[2]);
            provider.phaseIndex = _phases[1];
        }

        GatheringPhases GetGatheringPhaseOnPhasesList(int index)
        {
            // Finds phasesProvider in case the provider's own Start has not run yet.
            _provider.GetPhasesProvider();
            if (index >= 0)
            {
                // An index past the end, such as 5 in a list of 3, gives null instead of throwing.
                return (index < _provider.phasesProvider.phases.Count) ? _provider.phasesProvider.phases[index] : null;
            }
            else
            {
                return null;
            }
        }
    }
}
