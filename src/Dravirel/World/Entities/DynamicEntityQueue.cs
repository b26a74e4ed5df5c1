using System;
using System.Collections;
using System.Collections.Generic;
using Dravirel.Economy;
using UnityEngine;

namespace Dravirel.World.Entities
{
    /// <summary>
    /// Holds entities that are in cooldown and checks them whenever the minute timer reports that
    /// time has passed.
    /// </summary>
    public class DynamicEntityQueue : MonoBehaviour
    {
        public List<DynamicChunkEntityInfo> queue = new List<DynamicChunkEntityInfo>();

        private ITimerPasserProvider _timer = new DateTimeMinutePasser();

        private void Start()
        {
            _timer.StartTimerPasser();
        }

        private void Update()
        {
            if (_timer.TimePassed())
            {
                // Each check is a separate coroutine; the list is walked one entry per frame.
                StartCoroutine(CheckQueueRoutine());
            }
        }

        /// <summary>
        /// Enqueues a dynamic entity in this queue.
        /// </summary>
        /// <param name="entity">The dynamic entity which will be enqueued.</param>
        public void EnqueueEntity(DynamicChunkEntity entity)
        {

            // Sets removeDate, comebackDate and inCooldown before the entity's info is recorded.
            entity.DefineCooldownTime();

            Debug.Log(entity.comebackDate);

            queue.Add(new DynamicChunkEntityInfo(entity, entity.comebackDate));
        }

        /// <summary>
        /// Checks the queue.
        /// </summary>
        /// <returns></returns>
        private IEnumerator CheckQueueRoutine()
        {
            foreach (DynamicChunkEntityInfo info in new List<DynamicChunkEntityInfo>(queue))
            {
                if (DateTime.Now >= info.comebackTime)
                {
                    info.entity.ReturnToEntityQueue();
                }
                // Waiting one frame per entry spreads the work. The walk runs over a copy, so
                // entries added meanwhile are checked on a later pass.
                yield return null;
            }

            // Removes exactly the entries that ReturnToEntityQueue cleared.
            queue.RemoveAll(e => !e.entity.inCooldown);

        }
    }
}
