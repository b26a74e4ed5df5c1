/*
 * Plain data for one gate: its GateType and two health values, stored in World.gates.
 */
using UnityEngine;
using Dravirel.Misc;
using Dravirel.Singletons;

namespace Dravirel.Save{
    public class GateState
    {
        public GateType type;
        public float hp;
        public float currentHp;
    }
}
