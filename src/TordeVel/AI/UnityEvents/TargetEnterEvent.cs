/*
 * UnityEvent that passes a GameObject, marked Serializable so the Agro and Targeter events can be
 * wired in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TordeVel.AI.UnityEvents
{
    [Serializable]
    public class TargetEnterEvent: UnityEvent<GameObject> { }
}
