// Stand-in for SensorToolkit: sensors that pulse on the player loop, keep the live objects their 2D physics query finds, and raise detected/lost events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace SensorToolkit
{
    [Serializable]
    public class SensorEventHandler : UnityEvent<GameObject, Sensor> { }

    public enum SensorUpdateMode { EachFrame, FixedInterval, Manual }

    public abstract class Sensor : MonoBehaviour
    {
        public SensorUpdateMode SensorUpdateMode = SensorUpdateMode.EachFrame;
        /// seconds between pulses in FixedInterval mode
        public float CheckInterval = 0.25f;
        public List<GameObject> IgnoreList = new List<GameObject>();
        /// when on, only objects with one of AllowedTags are detected
        public bool EnableTagFilter;
        public string[] AllowedTags = new string[0];
        public SensorEventHandler OnDetected = new SensorEventHandler();
        public SensorEventHandler OnLostDetection = new SensorEventHandler();

        readonly List<GameObject> detected = new List<GameObject>();
        float nextPulse;

        /// what the last pulse found, still live
        public List<GameObject> DetectedObjects
        {
            get
            {
                detected.RemoveAll(g => g == null);
                return detected;
            }
        }

        public List<GameObject> GetDetected() => new List<GameObject>(DetectedObjects);

        public GameObject GetNearest()
        {
            GameObject best = null;
            float bestDistance = float.MaxValue;
            foreach (var g in DetectedObjects)
            {
                float d = (g.transform.position - transform.position).sqrMagnitude;
                if (d < bestDistance) { bestDistance = d; best = g; }
            }
            return best;
        }

        /// Queries now: what entered raises OnDetected, what left raises OnLostDetection.
        public void Pulse()
        {
            var found = Query().Where(g => g != null && g.activeInHierarchy && !IgnoreList.Contains(g) &&
                                           (!EnableTagFilter || AllowedTags.Contains(g.tag))).Distinct().ToList();
            var lost = detected.Where(g => !found.Contains(g)).ToList();
            var added = found.Where(g => !detected.Contains(g)).ToList();
            detected.Clear();
            detected.AddRange(found);
            foreach (var g in lost) if (g != null) OnLostDetection.Invoke(g, this);
            foreach (var g in added) OnDetected.Invoke(g, this);
        }

        protected abstract IEnumerable<GameObject> Query();

        protected virtual void Update()
        {
            if (SensorUpdateMode == SensorUpdateMode.EachFrame) Pulse();
            else if (SensorUpdateMode == SensorUpdateMode.FixedInterval && Time.time >= nextPulse)
            {
                nextPulse = Time.time + CheckInterval;
                Pulse();
            }
        }

        protected virtual void OnDisable()
        {
            var lost = DetectedObjects.ToList();
            detected.Clear();
            foreach (var g in lost) OnLostDetection.Invoke(g, this);
        }
    }

    /// Detects the objects whose colliders lie within SensorRange of it, on DetectsOnLayers.
    public class RangeSensor2D : Sensor
    {
        public float SensorRange = 10f;
        public LayerMask DetectsOnLayers = ~0;
        /// colliders: each collider's object; rigid bodies: the object of the body each collider is attached to
        public SensorMode DetectionMode = SensorMode.Colliders;

        protected override IEnumerable<GameObject> Query()
            => Physics2D.OverlapCircleAll(transform.position, SensorRange, DetectsOnLayers)
                .Select(c => DetectionMode == SensorMode.Colliders ? c.gameObject : c.attachedRigidbody != null ? c.attachedRigidbody.gameObject : null);
    }

    public enum SensorMode { Colliders, RigidBodies }

    /// Detects the objects its ray meets, Length long in Direction (world space), on DetectsOnLayers; ObstructedByLayers stop it.
    public class RaySensor2D : Sensor
    {
        public Vector2 Direction = Vector2.right;
        public float Length = 5f;
        public LayerMask DetectsOnLayers = ~0;
        public LayerMask ObstructedByLayers = 0;

        protected override IEnumerable<GameObject> Query()
        {
            var result = new List<GameObject>();
            var hits = Physics2D.RaycastAll(transform.position, Direction.normalized, Length, DetectsOnLayers | ObstructedByLayers)
                .OrderBy(h => h.distance);
            foreach (var h in hits)
            {
                var go = h.collider.gameObject;
                if (((1 << go.layer) & DetectsOnLayers) != 0) result.Add(go);
                if (((1 << go.layer) & ObstructedByLayers) != 0) break;
            }
            return result;
        }
    }
}
