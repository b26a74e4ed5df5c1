using System;

namespace Dravirel.Events
{
    /// <summary>
    /// A camera particle effect listed on an event controller. Nothing reads its contents yet.
    /// </summary>
    [Serializable]
    public class EventParticle
    {
    }
}
