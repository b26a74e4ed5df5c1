using System.Globalization;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>The chunk world's hero runs 200 units a second (4 a frame, and one frame more after the axis is let go):
    /// typed Horizontal axis lines, timed from his x, until he stands within 2 of x.</summary>
    static class ChunkWalk
    {
        public static void To(float x)
        {
            var hero = GameObject.FindGameObjectWithTag("Player").transform;
            for (int i = 0; i < 6 && Mathf.Abs(x - hero.position.x) > 2f; i++)
            {
                float dx = x - hero.position.x;
                LineReader.Run(string.Format(CultureInfo.InvariantCulture, ":axis Horizontal {0} {1:0.00}", Mathf.Sign(dx), Mathf.Max(0.02f, (Mathf.Abs(dx) - 4f) / 200f)));
                LineReader.Run("");
            }
        }
    }
}
