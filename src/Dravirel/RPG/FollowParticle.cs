/*
 * Pulls a pooled object toward the end Transform each frame and returns it to the LeanPool once it
 * is within minimumDistance of the end.
 */
using Lean.Pool;
using UnityEngine;

namespace Dravirel.RPG
{
    using Time = UnityEngine.Time;
    public class FollowParticle : MonoBehaviour
    {
        public float speed = 1f;
        public Transform end;
        public float minimumDistance = 0.3f;

        private float _startTime;
        private float _journeyLength;

        private void Start()
        {
            _startTime = Time.time;
        }

        /// <summary>
        /// Resetting the start time here, not just in Start, matters because a pooled object is
        /// re-enabled without Start running again.
        /// </summary>
        private void OnEnable()
        {
            _startTime = Time.time;
        }

        private void Update()
        {
            _journeyLength = Vector3.Distance(transform.position, end.position);
            // The fraction grows with elapsed time and shrinks with remaining distance;
            // Vector3.Lerp clamps it to 1, so once elapsed·speed reaches the distance the object
            // lands on end.
            float fractionOfJourney = (Time.time - _startTime) * speed / _journeyLength;

            // Lerping from the current position rather than a fixed start makes each frame cover a
            // share of what is left, giving an easing-in approach that speeds up as time passes.
            transform.position = Vector3.Lerp(transform.position, end.position, fractionOfJourney);

            // Uses the distance measured before this frame's move, so the despawn happens on the
            // frame after the object gets close.
            if (_journeyLength <= minimumDistance)
            {
                LeanPool.Despawn(this);
            }
        }
    }
}
