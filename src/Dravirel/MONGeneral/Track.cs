using System;

namespace Dravirel.MONGeneral
{
    /// <summary>
    /// An audio track set in the inspector (the game manager's forest background sound); the
    /// game's code reads nothing from it.
    /// </summary>
    [Serializable]
    public class Track
    {
    }
}
