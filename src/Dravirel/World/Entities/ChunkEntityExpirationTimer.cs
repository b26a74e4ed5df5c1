/*
 * Starts an entity's expiration countdown at most once per component. StartTimer sets a flag and
 * hands the entity's ExpirationTimerRoutine to the ChunkEntityExpirationTimerManager, which runs
 * it as a coroutine. That manager is looked up by tag in Start, so StartTimer only works after
 * Start has run.
 */
using UnityEngine;

namespace Dravirel.World.Entities
{
    public class ChunkEntityExpirationTimer : MonoBehaviour
    {
        public ChunkEntityIdentity chunkEntityIdentity;
        public bool isTimerRunning;

        private ChunkEntityExpirationTimerManager _timerManager;

        private void Start()
        {
            _timerManager = GameObject.FindGameObjectWithTag("ChunkEntityExpirationTimerManager").GetComponent<ChunkEntityExpirationTimerManager>();
        }

        /// <summary>
        /// Starts a chunk entity expiration timer, if there isn't any running already.
        /// </summary>
        public void StartTimer()
        {
            if (isTimerRunning)
            {
                return;
            }

            isTimerRunning = true;
            _timerManager.ScheduleTimeTask(chunkEntityIdentity.entity.ExpirationTimerRoutine());
        }
    }
}
