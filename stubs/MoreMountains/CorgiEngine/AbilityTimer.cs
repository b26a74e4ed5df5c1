// Stand-in for MoreMountains.CorgiEngine: the countdown the game's horizontal movement keeps for its attack delays (started, cleared, waiting), on game time.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class AbilityTimer
    {
        float _end;
        bool _unscaled;
        bool _running;

        public void StartTimer(float duration, bool unscaled = false)
        {
            _unscaled = unscaled;
            _end = Now + duration;
            _running = true;
        }

        public void ClearTimer() => _running = false;

        public bool Waiting => _running && Now < _end;

        float Now => _unscaled ? Time.unscaledTime : Time.time;
    }
}
