// Stand-in for Unity's RectTransform: anchors, pivot and size in the parent's rectangle; the rect is really computed.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 minAnchor = new Vector2(0.5f, 0.5f), maxAnchor = new Vector2(0.5f, 0.5f);
        Vector2 pivotPoint = new Vector2(0.5f, 0.5f);
        Vector2 size = new Vector2(100f, 100f);

        internal RectTransform() { }

        public Vector2 anchorMin { get => minAnchor; set => minAnchor = value; }
        public Vector2 anchorMax { get => maxAnchor; set => maxAnchor = value; }
        public Vector2 sizeDelta { get => size; set => size = value; }

        /// <summary>Moving the pivot keeps the rectangle where it is, as in Unity.</summary>
        public Vector2 pivot
        {
            get => pivotPoint;
            set
            {
                var r = rect;
                var shift = new Vector2((value.x - pivotPoint.x) * r.width, (value.y - pivotPoint.y) * r.height);
                pivotPoint = value;
                localPosition += new Vector3(shift.x, shift.y, 0f);
            }
        }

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
