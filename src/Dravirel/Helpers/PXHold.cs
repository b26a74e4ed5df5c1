namespace Dravirel.Helpers
{
    public delegate void PXHoldEventHandler(int level);

    /// <summary>
    /// A press held down that charges in levels: the press starts level 1 (OnStartHold); each
    /// timePerLevel seconds held loads the current level (OnHold) and, below maxLevel, starts the
    /// next one (OnStartNextHold); letting go reports the level reached (OnReleaseHold).
    /// </summary>
    public class PXHold
    {
        private readonly float timePerLevel;
        private readonly int maxLevel;

        public event PXHoldEventHandler OnStartHold;
        public event PXHoldEventHandler OnHold;
        public event PXHoldEventHandler OnStartNextHold;
        public event PXHoldEventHandler OnReleaseHold;

        private bool _holding;
        private bool _loaded;
        private int _level;
        private float _levelStart;

        public PXHold(float timePerLevel, int maxLevel)
        {
            this.timePerLevel = timePerLevel;
            this.maxLevel = maxLevel;
        }

        /// <summary>
        /// Called each frame with whether the press is down.
        /// </summary>
        public void Evaluate(bool pressed)
        {
            float now = UnityEngine.Time.time;
            if (pressed && !_holding)
            {
                _holding = true;
                _loaded = false;
                _level = 1;
                _levelStart = now;
                OnStartHold?.Invoke(_level);
                return;
            }

            if (!pressed && _holding)
            {
                _holding = false;
                OnReleaseHold?.Invoke(_level);
                return;
            }

            if (_holding && !_loaded && now - _levelStart >= timePerLevel)
            {
                OnHold?.Invoke(_level);
                if (_level < maxLevel)
                {
                    _level++;
                    _levelStart = now;
                    OnStartNextHold?.Invoke(_level);
                }
                else
                {
                    _loaded = true;
                }
            }
        }
    }
}
