/*
 * Repeats a handler for a bounded time: a one-shot PXTimer of timing seconds marks the effect
 * active, and a PXInterval at the configured dot tick time calls the handler with this object, but
 * only while that timer is waiting. Neither of them advances by itself, so the owner must call
 * Evaluate every frame.
 */
using Dravirel.Helpers;

namespace Dravirel.RPG
{
    public class ActionOverTime
    {
        public float timing;
        public float value;
        private PXTimer _pxTimer;
        private PXInterval _pxInterval;
        public ActionOverTimeHandler action;

        public bool Valid
        {
            get
            {
                return _pxTimer.Waiting;
            }
        }

        public ActionOverTime(float timing, float value, ActionOverTimeHandler action)
        {
            this.timing = timing;
            this.value = value;
            this.action = action;
            _pxTimer = new PXTimer();
            _pxTimer.StartTimer(timing, false);
            _pxInterval = new PXInterval(StatusConfigs.Instance.dotTickTime);
            _pxInterval.OnInterval += this.Interval;
            _pxInterval.StartInterval();
        }

        private void Interval()
        {
            if(_pxTimer.Waiting)
            {
                action.Invoke(this);
            }
        }

        public void Evaluate()
        {
            _pxTimer.Evaluate();
            _pxInterval.Evaluate();
        }

        public void Stop()
        {
            _pxTimer.StartTimer(0f, false);
            _pxTimer.ClearTimer();
            // The interval is stopped too, so no more ticks reach Interval after Stop.
            _pxInterval.StopInterval();
        }
    }
}
