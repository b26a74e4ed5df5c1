using System;

namespace Dravirel.Helpers
{
    public delegate void PXIntervalEventHandler();

    /// <summary>
    /// Fires OnInterval every interval seconds of scaled game time while started. Ticks are handed
    /// out only from Evaluate, at most one per call.
    /// </summary>
    [Serializable]
    public class PXInterval
    {
        private readonly float interval;

        public event PXIntervalEventHandler OnInterval;

        private bool _running;
        private float _startTime;
        private float _nextTick;

        public PXInterval(float interval)
        {
            this.interval = interval;
        }

        /// <summary>
        /// Seconds since StartInterval, or 0 when stopped.
        /// </summary>
        public float TimeRunning => _running ? UnityEngine.Time.time - _startTime : 0f;

        public void StartInterval()
        {
            _running = true;
            _startTime = UnityEngine.Time.time;
            _nextTick = _startTime + interval;
        }

        public void StopInterval()
        {
            _running = false;
        }

        public void Evaluate()
        {
            if (!_running)
                return;

            float now = UnityEngine.Time.time;
            if (now < _nextTick)
                return;

            // The next tick keeps the rhythm; after a long gap it restarts from now instead of
            // firing a burst.
            _nextTick += interval;
            if (_nextTick <= now)
                _nextTick = now + interval;

            OnInterval?.Invoke();
        }
    }
}
