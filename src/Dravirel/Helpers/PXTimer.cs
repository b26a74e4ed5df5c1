using System;
using UnityEngine;

namespace Dravirel.Helpers
{
    public delegate void PXTimerEventHandler();

    /// <summary>
    /// Countdown on scaled game time. Waiting is read straight from the clock, so a timer that is
    /// never evaluated still runs out; OnTimerEnd fires (and a repeating timer restarts) only from
    /// Evaluate, so the owner decides when its end is handled.
    /// </summary>
    [Serializable]
    public class PXTimer
    {
        /// <summary>
        /// Length used by StartTimer() without arguments; set in the inspector.
        /// </summary>
        public float time;

        public event PXTimerEventHandler OnTimerEnd;
        public event PXTimerEventHandler OnTimerClear;

        private float _length;
        private float _endTime;
        private bool _repeat;

        /// <summary>
        /// True from StartTimer until Evaluate has handled the end, or ClearTimer stops it.
        /// </summary>
        public bool isRunning { get; private set; }

        /// <summary>
        /// True while a started countdown has time left.
        /// </summary>
        public bool Waiting => isRunning && Now < _endTime;

        private float Remain => Waiting ? _endTime - Now : 0f;

        /// <summary>
        /// Whole seconds left, rounded up, so 0.2 s left shows as 1.
        /// </summary>
        public int RemainTime => Mathf.CeilToInt(Remain);

        /// <summary>
        /// Share of the length still left: 1 at the start, 0 once it has run out.
        /// </summary>
        public float NormalizedTime => _length > 0f ? Mathf.Clamp01(Remain / _length) : 0f;

        private static float Now => UnityEngine.Time.time;

        public void StartTimer()
        {
            StartTimer(time);
        }

        /// <summary>
        /// Starts (or restarts) a countdown of length seconds. With repeat, each end handled by
        /// Evaluate starts the next countdown of the same length.
        /// </summary>
        public void StartTimer(float length, bool repeat = false)
        {
            _length = length;
            _repeat = repeat;
            _endTime = Now + length;
            isRunning = true;
        }

        /// <summary>
        /// Stops the countdown without firing OnTimerEnd.
        /// </summary>
        public void ClearTimer()
        {
            bool wasRunning = isRunning;
            isRunning = false;
            _endTime = Now;
            if (wasRunning)
                OnTimerClear?.Invoke();
        }

        public void Evaluate()
        {
            if (!isRunning || Now < _endTime)
                return;

            if (_repeat && _length > 0f)
                _endTime += _length;
            else
                isRunning = false;

            OnTimerEnd?.Invoke();
        }
    }
}
