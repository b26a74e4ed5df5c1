// Stand-in for Unity's Sprite, Material and Rect (temporary, until the UnityEngine stand-in has them).
namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object { }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }
}
