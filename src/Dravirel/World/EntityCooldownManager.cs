/*
 * Once per wall-clock minute, scans the entities in cooldown and sends back to their queue those
 * whose comeback time has passed. LateUpdate reads DateTime.Now every frame. When the minute has
 * moved past the stored one, it starts a coroutine that walks the list one entity per frame and
 * removes each expired entity. The checkingDynamicCooldownList flag keeps a second scan from
 * starting while one is still running. Entities should join through AddDynamicEntityInCooldown,
 * which calls DefineCooldownTime before the entity becomes visible to a scan.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.World
{
    public class EntityCooldownManager : MonoBehaviour
    {
        public List<DynamicChunkEntity> cooldownDynamicEntities = new List<DynamicChunkEntity>();
        private List<int> _dynamicEntitiesToRemoveFromCooldown = new List<int>();

        public DateTime currentTime;
        public DateTime previousTime;
        private DateTime _comparerTime;

        /// <summary>
        /// True from the start of a scan until its final yield, so LateUpdate and the coroutine
        /// itself both refuse to begin an overlapping scan.
        /// </summary>
        public bool checkingDynamicCooldownList;
        
        private DynamicEntityManager dynamicEntityManager;
        private DynamicChunkEntity _dynamicChunkEntity;

        private void Start()
        {
            currentTime = DateTime.Now;
            previousTime = DateTime.Now;
        }

        private void LateUpdate()
        {
            GetCurrentTime();
            // The minute check runs first and moves previousTime forward whenever it returns true.
            // A minute that ticks while a scan is still running is therefore used up and starts no
            // scan of its own.
            if (CurrentTimeIsDifferentFromPreviousTime() && !checkingDynamicCooldownList)
            {
                // Started by name, so the string must match the coroutine method's name exactly.
                StartCoroutine("CheckDynamicEntitiesCooldownList");
            }
        }

        private void GetCurrentTime()
        {
            currentTime = DateTime.Now;
        }

        private void GetPreviousTime()
        {
            previousTime = currentTime;
        }

        /// <summary>
        /// Compares both times truncated to the minute, and returns true only when the current
        /// minute is later. For example, 10:04:59 against 10:05:00 gives true and copies
        /// currentTime into previousTime; 10:05:10 against 10:05:50 gives false.
        /// </summary>
        private bool CurrentTimeIsDifferentFromPreviousTime()
        {
            // Both values start at DateTime.MinValue (1 January of year 1), so year, month and day
            // are added minus one to rebuild the same date truncated to the minute.
            DateTime currentTimeSimplified = new DateTime();
            DateTime previousTimeSimplified = new DateTime();

            currentTimeSimplified = currentTimeSimplified.AddYears(currentTime.Year - 1);
            currentTimeSimplified = currentTimeSimplified.AddMonths(currentTime.Month - 1);
            currentTimeSimplified = currentTimeSimplified.AddDays(currentTime.Day - 1);
            currentTimeSimplified = currentTimeSimplified.AddHours(currentTime.Hour);
            currentTimeSimplified = currentTimeSimplified.AddMinutes(currentTime.Minute);

            previousTimeSimplified = previousTimeSimplified.AddYears(previousTime.Year - 1);
            previousTimeSimplified = previousTimeSimplified.AddMonths(previousTime.Month - 1);
            previousTimeSimplified = previousTimeSimplified.AddDays(previousTime.Day - 1);
            previousTimeSimplified = previousTimeSimplified.AddHours(previousTime.Hour);
            previousTimeSimplified = previousTimeSimplified.AddMinutes(previousTime.Minute);

            // A strictly greater test: the same minute, or a clock set backwards, returns false
            // and leaves previousTime unchanged.
            if (DateTime.Compare(currentTimeSimplified, previousTimeSimplified) > 0)
            {
                GetPreviousTime();
                return true;
            }

            return false;
        }

        public void AddDynamicEntityInCooldown(DynamicChunkEntity dynamicChunkEntity)
        {
            // Runs before the entity enters the list, so any cooldown setup is finished before a
            // scan can compare its comebackDate.
            dynamicChunkEntity.DefineCooldownTime();
            cooldownDynamicEntities.Add(dynamicChunkEntity);
        }

        private IEnumerator CheckDynamicEntitiesCooldownList()
        {
            if (!checkingDynamicCooldownList)
            {
                checkingDynamicCooldownList = true;
                // Taken once per scan, so every entity in this pass is compared against the same
                // instant even though the pass spans several frames.
                _comparerTime = DateTime.Now;
                _dynamicEntitiesToRemoveFromCooldown.Clear();

                for (int i = 0; i < cooldownDynamicEntities.Count; i++)
                {
                    _dynamicChunkEntity = cooldownDynamicEntities[i];

                    // The test uses >= 0, so an entity whose comebackDate equals the snapshot
                    // counts as expired.
                    if (DateTime.Compare(_comparerTime, _dynamicChunkEntity.comebackDate) >= 0)
                    {
                        _dynamicChunkEntity.ReturnToEntityQueue();
                        _dynamicEntitiesToRemoveFromCooldown.Add(i);
                        // After RemoveAt the next element shifts into slot i, and the decrement
                        // makes the loop check it. With [A, B, C] and A expired, i goes to -1,
                        // then back to 0, and B is checked.
                        cooldownDynamicEntities.RemoveAt(i);
                        i--;
                    }

                    // Yields after every element, so a scan of n entities takes about n frames.
                    // The Count is read again on each pass, so entities added mid-scan are still
                    // reached.
                    yield return null;
                }

                yield return null;
                // Cleared only after the final yield; any minute tick that arrives before this
                // point is ignored.
                checkingDynamicCooldownList = false;
            }

            yield return null;
        }
    }
}
