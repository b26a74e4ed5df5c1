/*
 * A concrete UnityEvent with one ColdPerk argument, so the event type can be serialized and shown
 * in the inspector.
 */
using Dravirel.Perks;
using UnityEngine.Events;

namespace Dravirel.UI.Visualizers
{
    public class ColdPerkEvent : UnityEvent<ColdPerk>
    {
    }
}
