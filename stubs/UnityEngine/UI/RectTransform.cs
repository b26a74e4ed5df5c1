// Stand-in for Unity's RectTransform: anchors, pivot and size in the parent's rectangle; the rect is really computed.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 minAnchor = new Vector2(0.5f, 0.5f), maxAnchor = new Vector2(0.5f, 0.5f);
        Vector2 pivotPoint = new Vector2(0.5f, 0.5f);
        Vector2 size = new Vector2(100f, 100f);

        internal RectTransform() { }

        // Setting anchors or the pivot from code keeps anchoredPosition, as in Unity (the rectangle moves about the pivot).
        public Vector2 anchorMin { get => minAnchor; set { var p = anchoredPosition; minAnchor = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get => maxAnchor; set { var p = anchoredPosition; maxAnchor = value; anchoredPosition = p; } }
        public Vector2 pivot { get => pivotPoint; set { var p = anchoredPosition; pivotPoint = value; anchoredPosition = p; } }
        public Vector2 sizeDelta { get => size; set => size = value; }

        Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = size.x + (maxAnchor.x - minAnchor.x) * pr.width;
                float h = size.y + (maxAnchor.y - minAnchor.y) * pr.height;
                return new Rect(-pivotPoint.x * w, -pivotPoint.y * h, w, h);
            }
        }

        /// <summary>The point in the parent's rectangle that anchoredPosition is measured from.</summary>
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                return new Vector2(pr.x + pr.width * Mathf.Lerp(minAnchor.x, maxAnchor.x, pivotPoint.x),
                                   pr.y + pr.height * Mathf.Lerp(minAnchor.y, maxAnchor.y, pivotPoint.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference; var p = localPosition; return new Vector2(p.x - r.x, p.y - r.y); }
            set { var r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }
    }
}
