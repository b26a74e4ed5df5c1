using System;
using System.Collections.Generic;

namespace Dravirel.Events
{
    /// <summary>
    /// The events that may be scheduled in one half of the day, and the chance in percent that
    /// one is scheduled when the day is rolled.
    /// </summary>
    [Serializable]
    public class EventPhase
    {
        public List<EventStruct> events = new List<EventStruct>();
        public float eventPercentageToHappen;
    }
}
