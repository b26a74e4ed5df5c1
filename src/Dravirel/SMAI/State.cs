/*
 * Inspector-editable state definition: enter, update and exit events, plus the SubState components
 * that StateMachine.SetState turns on and off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.SMAI
{
    [Serializable]
    public class State
    {
        [Header("Eventos")]
        public UnityEvent OnEnter;
        public UnityEvent OnUpdate;
        public UnityEvent OnExit;
        public List<SubState> subStates;
    }
}
