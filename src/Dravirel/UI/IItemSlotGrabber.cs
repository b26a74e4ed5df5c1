/*
 * Declares one parameterless Grab call, with no inputs and no result.
 */
using UnityEngine;

namespace Dravirel.UI
{
    public interface IItemSlotGrabber
    {
        void Grab();
    }
}
