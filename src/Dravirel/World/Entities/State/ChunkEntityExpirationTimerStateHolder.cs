/*
 * Keeps whether a chunk entity's expiration timer was running, copying isTimerRunning out on Save
 * and back in on Load.
 */
using Dravirel.Utils;
using UnityEngine;

namespace Dravirel.World.Entities.State
{
    public class ChunkEntityExpirationTimerStateHolder : IComponentStateHolder
    {
        private ChunkEntityExpirationTimer _entityExpirationTimer;
        private bool _isTimerRunning;

        public void Save(MonoBehaviour component)
        {
            _entityExpirationTimer = (ChunkEntityExpirationTimer) component;
            _isTimerRunning = _entityExpirationTimer.isTimerRunning;
        }

        public void Load(MonoBehaviour component)
        {
            _entityExpirationTimer = (ChunkEntityExpirationTimer)component;
            // Only the running flag is restored; a Load before any Save sets it to false.
            _entityExpirationTimer.isTimerRunning = _isTimerRunning;
        }
    }
}
