// Stand-in for Lean Pool: one pool per prefab; Despawn (now or after a delay) deactivates a clone, and Spawn reuses it (last under its parent) before copying the prefab again.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public static class LeanPool
    {
        static readonly Dictionary<GameObject, Stack<GameObject>> despawned = new Dictionary<GameObject, Stack<GameObject>>(new Same());
        // Each live or despawned clone, with the prefab it was copied from.
        static readonly Dictionary<GameObject, GameObject> links = new Dictionary<GameObject, GameObject>(new Same());

        sealed class Same : IEqualityComparer<GameObject>
        {
            public bool Equals(GameObject a, GameObject b) => ReferenceEquals(a, b);
            public int GetHashCode(GameObject o) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
        }

        public static GameObject Spawn(GameObject prefab) => Spawn(prefab, null, false);

        public static GameObject Spawn(GameObject prefab, Transform parent, bool worldPositionStays = false)
        {
            if (prefab == null) { Debug.LogError("Attempting to spawn a null prefab."); return null; }
            var pos = worldPositionStays || parent == null ? prefab.transform.localPosition : parent.TransformPoint(prefab.transform.localPosition);
            var rot = parent == null || worldPositionStays ? prefab.transform.localRotation : parent.rotation * prefab.transform.localRotation;
            return Spawn(prefab, pos, rot, parent, true);
        }

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
            => Spawn(prefab, position, rotation, parent, true);

        /// <summary>Places the clone at the given world position and rotation, under the parent.</summary>
        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent, bool worldPositionStays)
        {
            if (prefab == null) { Debug.LogError("Attempting to spawn a null prefab."); return null; }
            // A stub pool has no capacity, preload or recycle setting: it grows by one new copy
            // whenever no despawned clone is waiting, unlike Lean Pool's pools, which can cap or
            // preload their clones.
            var clone = TakeDespawned(prefab);
            if (clone != null)
            {
                clone.transform.SetParent(parent, false);
                clone.transform.SetAsLastSibling();
                clone.transform.position = position;
                clone.transform.rotation = rotation;
                clone.transform.localScale = prefab.transform.localScale;
                clone.SetActive(true);
            }
            else
            {
                clone = Object.Instantiate(prefab, position, rotation, parent);
                links[clone] = prefab;
            }
            return clone;
        }

        public static T Spawn<T>(T prefab) where T : Component => Spawn(prefab, null, false);

        public static T Spawn<T>(T prefab, Transform parent, bool worldPositionStays = false) where T : Component
            => prefab == null ? null : Spawn(prefab.gameObject, parent, worldPositionStays).GetComponent<T>();

        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
            => prefab == null ? null : Spawn(prefab.gameObject, position, rotation, parent, true).GetComponent<T>();

        public static void Despawn(Component clone, float delay = 0f)
        {
            if (clone != null) Despawn(clone.gameObject, delay);
        }

        /// <summary>Deactivates a pooled clone for reuse; an object that no pool spawned is destroyed.</summary>
        public static void Despawn(GameObject clone, float delay = 0f)
        {
            if (clone == null) return;
            if (delay > 0f) { EngineHost.Schedule(Time.time + delay, () => Despawn(clone, 0f)); return; }
            if (!links.TryGetValue(clone, out var prefab))
            {
                Debug.LogWarning("You're attempting to despawn " + clone.name + ", but it wasn't spawned from a pool.");
                Object.Destroy(clone);
                return;
            }
            if (!despawned.TryGetValue(prefab, out var stack)) despawned[prefab] = stack = new Stack<GameObject>();
            if (!clone.activeSelf && stack.Contains(clone)) return;
            // The despawned clone stays under its current parent and no OnSpawn or OnDespawn call
            // reaches it here, while Lean Pool's pools move it under the pool object and can
            // notify its IPoolable components.
            clone.SetActive(false);
            stack.Push(clone);
        }

        static GameObject TakeDespawned(GameObject prefab)
        {
            if (!despawned.TryGetValue(prefab, out var stack)) return null;
            while (stack.Count > 0)
            {
                var clone = stack.Pop();
                if (clone != null) return clone;
                links.Remove(clone);
            }
            return null;
        }
    }
}
