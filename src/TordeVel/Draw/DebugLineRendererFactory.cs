/*
 * Creates a child GameObject under parent and returns a new LineRenderer on it.
 */
using UnityEngine;

namespace TordeVel.Draw
{
    public static class DebugLineRendererFactory
    {

        public static LineRenderer Create(GameObject parent,bool local = false)
        {

            GameObject newChild = new GameObject("DebugLineRenderer");
            newChild.transform.parent = parent.transform;

            // Assigning the parent keeps the world position, so without local the child stays at
            // the world origin; local moves it onto the parent's origin.
            if (local)
            {
                newChild.transform.localPosition = Vector3.zero;
            }

            return newChild.AddComponent<LineRenderer>();
        }

    }
}
