/*
 * Spawns minions at random spawn points and keeps a live count capped at maxMinions. On the
 * server, a scalable summoner multiplies its cap and per-call throughput by a factor that grows
 * with the day count. Each spawned minion gets a MinionTracker whose death callback lowers the
 * count again, freeing room for the next spawn.
 */
using System.Collections.Generic;
using Mirror;
using QFSW.QC;
using UnityEngine;
using Random = UnityEngine.Random;
using Dravirel.DayCycle;
using Dravirel.Singletons;

namespace Dravirel.DefinitiveCombat
{
    public class SummonController : NetworkBehaviour
    {
        private Unit _unit;

        public List<Transform> spawnPoints;
        public List<GameObject> minions;

        public int maxMinions;
        /// <summary>
        /// Raised for each successful spawn and lowered by each tracked death; spawning stops while
        /// it is at or above maxMinions.
        /// </summary>
        public int minionCount;
        public int throughput = 1;

        [Header("Scalabe")]
        public bool isScalable = false;
        public int maxScalableMinions;
        public int maxScalableThroughput;

        private DayCounter dayCounter;

        public void Start()
        {
            _unit = GetComponent<Unit>();

            // Scaling happens only on the server, so clients keep the values set in the Inspector.
            if(isScalable && isServer)
            {
                dayCounter = AccessUtility.dayCounter;
                // Integer division by 7, clamped to at least 1. Days 1 to 13 give 1, days 14 to 20
                // give 2, and so on.
                int scaleFactor = Mathf.Clamp((dayCounter.daysPassed + 1) / 7, 1, 999);
                // With maxMinions 3 and a factor of 2, the cap becomes 6, then clamped to
                // maxScalableMinions. A maxScalableMinions of 0 therefore clamps the cap to 0.
                maxMinions = Mathf.Clamp(maxMinions * scaleFactor, 0, maxScalableMinions);
                throughput = Mathf.Clamp(throughput * scaleFactor, 0, maxScalableThroughput);
            }
        }

        public void SpawnMinion()
        {
            if (_unit.currentHp <= 0)
                return;

            // Makes throughput attempts; each one checks the cap separately, so a call can spawn
            // fewer minions than throughput.
            for (int i = 0; i < throughput; i++)
            {
                SelectAndSpawn();
            }
        }

        public void SelectAndSpawn()
        {
            if (minionCount >= maxMinions)
            {
                return;
            }

            // Spawn point and minion type are drawn independently, both from ranges that exclude
            // the list count.
            int spawnIndex = Random.Range(0, spawnPoints.Count);
            int minionType = Random.Range(0, minions.Count);
            GameObject summonedMinion = AccessUtility.spawnManager.SummonInstantiate(minions[minionType], spawnPoints[spawnIndex].position);
            // The count and the death subscription apply only when the spawn manager returned an
            // object.
            if (summonedMinion != null)
            {
                minionCount++;
                summonedMinion.AddComponent<MinionTracker>().OnMinionDie += OnMinionDies;
            }
        }

        private void OnMinionDies()
        {
            minionCount--;
        }
    }
}
