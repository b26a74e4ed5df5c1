/*
 * Declares a settable reference Transform and a check that reports whether its quadrant changed.
 */
using UnityEngine;

namespace Dravirel.World
{
    public interface IQuadrantObserver
    {
        Transform Reference { get; set; }

        bool QuadrantChanged();
    }
}
