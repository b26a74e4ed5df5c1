/*
 * Serializable UnityEvent with a bool argument, wirable in the Inspector.
 */
using UnityEngine.Events;

namespace Dravirel.DefinitiveCombat
{
    [System.Serializable]
    public class SkillFXEvent : UnityEvent<bool>
    {

    }
}
