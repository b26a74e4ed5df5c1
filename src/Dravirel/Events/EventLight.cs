using System;

namespace Dravirel.Events
{
    /// <summary>
    /// A light listed on an event controller. Nothing reads its contents yet.
    /// </summary>
    [Serializable]
    public class EventLight
    {
    }
}
