/*
 * Fills a LineRenderer with an ellipse of the given x and y radii in the renderer's local space.
 * It uses segments + 1 points so the last point lands on the first and closes the loop. Every call
 * also resets the width to 0.1 and the sorting order to 9999, and assigns a new Sprites/Default
 * material tinted with color.
 */
using UnityEngine;

namespace TordeVel.Draw
{
    public static class Circle
    {

        public static void Draw(LineRenderer line,int segments, float xradius, float yradius, string sortingLayer, Color color)
        {

            line.SetVertexCount(segments + 1);
            line.useWorldSpace = false;

            float x;
            float y;
            float z = 0f;

            // Points start 20 degrees from the local +y axis and run clockwise, since x uses sine
            // and y uses cosine. Example: segments 4 gives angles 20, 110, 200, 290 and 380, and
            // the last matches the first.
            float angle = 20f;

            line.startWidth = 0.1f;
            line.endWidth = 0.1f;

            for (int i = 0; i < (segments + 1); i++)
            {
                x = Mathf.Sin(Mathf.Deg2Rad * angle) * xradius;
                y = Mathf.Cos(Mathf.Deg2Rad * angle) * yradius;

                line.SetPosition(i, new Vector3(x, y, z));
                line.sortingLayerName = sortingLayer;
                line.sortingOrder = 9999;

                angle += (360f / segments);
            }

            line.material = new Material(Shader.Find("Sprites/Default"));
            line.startColor = color;
            line.endColor = color;

        }

    }

}
