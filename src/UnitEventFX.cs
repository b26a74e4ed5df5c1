using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Define the custom event class
/// </summary>
[Serializable]
public class UnitEventFX : UnityEvent<bool>
{
}
