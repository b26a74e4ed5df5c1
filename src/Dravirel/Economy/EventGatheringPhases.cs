using System;

namespace Dravirel.Economy
{
    /// <summary>
    /// An event entry of a gathering phase. Nothing reads its contents yet.
    /// </summary>
    [Serializable]
    public class EventGatheringPhases
    {
    }
}
