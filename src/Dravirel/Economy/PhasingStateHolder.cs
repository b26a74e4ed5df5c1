/*
 * Copies a Phasing component's next phase time, lock flag and initialized flag into private fields
 * on Save, and writes them back onto a component on Load. Save must come before Load for the
 * restored values to mean anything. Both methods accept any MonoBehaviour and do nothing when it
 * is null or not a Phasing.
 */
using System;
using Dravirel.Utils;
using UnityEngine;

namespace Dravirel.Economy
{
    public class PhasingStateHolder : IComponentStateHolder
    {
        Phasing _phasingComponent;
        bool _lockPhasing;
        DateTime _nextPhaseTime;
        bool _initialized;

        public void Save(MonoBehaviour component)
        {
            _phasingComponent = GetComponent(component);

            if(_phasingComponent != null)
            {
                _nextPhaseTime = _phasingComponent.nextPhaseTime;
                _lockPhasing = _phasingComponent.lockPhasing;
                _initialized = _phasingComponent.initialized;
            }
        }

        public void Load(MonoBehaviour component)
        {
            _phasingComponent = GetComponent(component);

            if(_phasingComponent != null)
            {
                // Load may target a different Phasing than Save did, which copies the state
                // across. Before any Save it writes defaults: DateTime.MinValue and false for both
                // flags.
                _phasingComponent.nextPhaseTime = _nextPhaseTime;
                _phasingComponent.lockPhasing = _lockPhasing;
                _phasingComponent.initialized = _initialized;
            }
        }

        Phasing GetComponent(MonoBehaviour component)
        {
            if(component == null) return null;

            if(!(component is Phasing)) return null;

            try
            {
                return (Phasing)component;
            }
            catch (Exception)
            {

                return null;
            }
        }
    }
}
