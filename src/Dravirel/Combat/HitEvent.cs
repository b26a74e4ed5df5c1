/*
 * Declares a serializable UnityEvent that carries a float amount and a GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.Combat
{
    [Serializable]
    public class HitEvent : UnityEvent<float, GameObject>
    { }
}
