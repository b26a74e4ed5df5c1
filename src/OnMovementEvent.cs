/*
 * Serializable parameterless UnityEvent type, so movement callbacks can be set in the Inspector.
 */
using UnityEngine.Events;

[System.Serializable] public class OnMovementEvent : UnityEvent { }
