// Stand-in for Unity's renderers, camera and lights: they keep their settings; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        bool isEnabled = true;
        Material[] mats = { new Material(Shader.Find("Sprites/Default")) };
        public bool enabled { get => isEnabled; set => isEnabled = value; }
        /// <summary>
        /// Unity's renderer.material hands back a copy made for this renderer on first access; this
        /// getter returns the first stored material itself, so changing it also changes every
        /// object that shares it.
        /// </summary>
        public Material material { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material[] materials { get => mats; set => mats = value ?? new Material[0]; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isVisible => isEnabled && gameObject.activeInHierarchy;
        /// <summary>
        /// Unity gives the world-space box around the drawn geometry; this base stub always gives a
        /// zero-size box at the transform position.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal override void Cloned() => mats = (Material[])mats.Clone();
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        Vector2? ownSize;
        public Vector2 size
        {
            get => ownSize ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero);
            set => ownSize = value;
        }
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                var b = sprite.bounds;
                var s = transform.lossyScale;
                var c = b.center; if (flipX) c.x = -c.x; if (flipY) c.y = -c.y;
                // Scale is applied but rotation is ignored, whereas Unity's bounds enclose the
                // sprite as rotated.
                return new Bounds(transform.TransformPoint(c), Vector3.Scale(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 1f), (Vector3)size));
            }
        }
    }

    public partial class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public int positionCount { get => points.Length; set => System.Array.Resize(ref points, value); }
        internal override void Cloned() { base.Cloned(); points = (Vector3[])points.Clone(); }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
    }


    /// <summary>An unrotated camera over the virtual Screen: orthographic (2D) or perspective maps are computed.</summary>
    public partial class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().Where(c => c.enabled && c.CompareTag("MainCamera")).OrderBy(c => c.depth).FirstOrDefault();
        /// <summary>
        /// In Unity, current is the camera rendering at that moment and is null outside rendering;
        /// here it is always main.
        /// </summary>
        public static Camera current => main;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public float aspect { get => aspectSet ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); set => aspectSet = value; }
        float? aspectSet;

        Vector2 HalfExtents(float z)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * Mathf.Max(z, 1e-4f);
            return new Vector2(h * aspect, h);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var half = HalfExtents(v.z);
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * half.x, p.y + (v.y - 0.5f) * 2f * half.y, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            float z = w.z - p.z;
            var half = HalfExtents(z);
            return new Vector3((w.x - p.x) / (2f * half.x) + 0.5f, (w.y - p.y) / (2f * half.y) + 0.5f, z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
    }


    public partial class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }
}
