using UnityEngine.Events;

namespace Dravirel.DefinitiveCombat.FX
{
    /// <summary>
    /// Plays one effect step; FXAggregator calls it with the step's event.
    /// </summary>
    public delegate void FXAction(UnityEvent onFX);
}
