/*
 * Bundles a player Transform with its quadrant observer, its current Quadrant and a Vector2 buffer
 * value.
 */
using UnityEngine;

namespace Dravirel.World
{
    public struct PlayerQuadrantRelationship
    {
        public Transform Player;
        public IQuadrantObserver QuadrantObserver;
        public Quadrant CurrentQuadrant;
        public Vector2 buffer;
    }
}
