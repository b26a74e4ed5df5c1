// Stand-in for MoreMountains.CorgiEngine: a platform that shows and hides itself in turn (its colliders and renderers on, then off), its first change shifted by InitialOffset.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class AppearDisappear : MonoBehaviour
    {
        // Seconds before the first change: a value drawn between x and y.
        public Vector2 InitialOffset = Vector2.zero;
        public float VisibleDuration = 1f;
        public float HiddenDuration = 1f;

        bool _visible = true;
        float _nextChange = -1f;

        void Update()
        {
            // The first frame draws the offset, so a value set right after spawning still counts.
            if (_nextChange < 0f)
            {
                _nextChange = Time.time + VisibleDuration + Random.Range(InitialOffset.x, InitialOffset.y);
                return;
            }
            if (Time.time < _nextChange) return;
            _visible = !_visible;
            _nextChange = Time.time + (_visible ? VisibleDuration : HiddenDuration);
            foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) c.enabled = _visible;
            foreach (Renderer r in GetComponentsInChildren<Renderer>()) r.enabled = _visible;
        }
    }
}
