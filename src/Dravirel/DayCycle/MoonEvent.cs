/*
 * A serializable UnityEvent that carries a bool, so the Inspector can wire up listeners that take
 * a bool.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.DayCycle
{
    [System.Serializable]
    public class MoonEvent : UnityEvent<bool>
    {

    }
}
