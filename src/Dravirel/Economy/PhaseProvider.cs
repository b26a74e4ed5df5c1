/*
 * Holds the ordered phase list that Phasing advances through and that the other phase components
 * index into.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Economy
{
    public class PhaseProvider : MonoBehaviour
    {
        public List<GatheringPhases> phases = new List<GatheringPhases>();
    }
}
