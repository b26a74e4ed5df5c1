/*
 * Sets a LineRenderer to a single segment from a to b, taking z as 0 from the Vector2 points. The
 * first overload fixes the width at 0.1 and the sorting order at 9999, while the second takes the
 * width and an optional order. Both assign a new Sprites/Default material on every call, tinted
 * with color from start to end.
 */
using UnityEngine;

namespace TordeVel.Draw
{
    public static class Line
    {


        public static void Draw(LineRenderer line, Vector2 a, Vector2 b, string sortingLayer, Color color)
        {

            line.positionCount = 2;
            // World space means moving the renderer's object does not move the drawn segment.
            line.useWorldSpace = true;

            line.startWidth = 0.1f;
            line.endWidth = 0.1f;

            line.SetPosition(0, a);
            line.SetPosition(1, b);
            line.sortingLayerName = sortingLayer;
            line.sortingOrder = 9999;

            line.material = new Material(Shader.Find("Sprites/Default"));
            line.startColor = color;
            line.endColor = color;

        }

        public static void Draw(LineRenderer line, Vector2 a, Vector2 b, string sortingLayer, Color color, float width, int sortingOrder = 9999)
        {

            line.positionCount = 2;
            line.useWorldSpace = true;

            line.startWidth = width;
            line.endWidth = width;

            line.SetPosition(0, a);
            line.SetPosition(1, b);
            line.sortingLayerName = sortingLayer;
            line.sortingOrder = sortingOrder;

            line.material = new Material(Shader.Find("Sprites/Default"));
            line.startColor = color;
            line.endColor = color;

        }
    }
}
