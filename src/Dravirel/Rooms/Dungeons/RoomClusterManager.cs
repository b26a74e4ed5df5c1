/*
 * Singleton that tracks the running RoomCluster, the key level of each dungeon and the mythic
 * clock, and keeps clients in step. The server starts a run in StartDungeonById: it raises the
 * client-start event, broadcasts StartCluster, then raises OnDungeonInit so Dungeons bind to the
 * cluster. Every second the server broadcasts a ClusterStatus, which clients apply in
 * UpdateClusterStatus. Ending goes from EndDungeon to an EndCluster message to RemoteEndDungeon.
 * That starts a 20-second exit countdown for players inside the cluster's rooms and clears the
 * cluster on the server two seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DebuggingEssentials;
using MEC;
using Mirror;
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.Rooms.Dungeons
{

    /// <summary>
    /// Subscribers receive the cluster that started. In this class OnDungeonStartClient is raised
    /// only with null.
    /// </summary>
    public delegate void DungeonInitHandler(RoomCluster roomCluster);
    public class RoomClusterManager : MonoBehaviour
    {
        public event DungeonInitHandler OnDungeonInit;
        public event DungeonInitHandler OnDungeonStartClient;
        public static RoomClusterManager Instance;
        public RoomCluster currentCluster;
        public List<RoomCluster> clusters = new List<RoomCluster>();
        public int exitCounter = -1;
        public CoroutineHandle exitCoroutine;

        /// <summary>
        /// Key level for each dungeon tag. The increase, decrease and set methods keep these within
        /// 1 to 15.
        /// </summary>
        public int witchDungeonKey = 1;
        public int jungleDungeonKey = 1;
        public int iceDungeonKey = 1;
        public int oceanDungeonKey = 1;
        public int hellDungeonKey = 1;
        public int veromusDungeonKey = 1;

        /// <summary>
        /// Display values. The server computes them from live state in Update; clients copy them
        /// from ClusterStatus.
        /// </summary>
        public bool n_isRunningMythic;
        public string n_currentTime;
        public string n_color;
        public Color color;

        public PXClock clock = new PXClock();

        private void Start()
        {
            // Registers the EndCluster handler, so clients run RemoteEndDungeon when the server
            // ends a run.
            NetworkClient.RegisterHandler<EndCluster>(RemoteEndDungeon);
            Instance = this;
            Timing.RunCoroutine(RoomClusterManagerSyncLoop().CancelWith(gameObject));
        }

        private IEnumerator<float> RoomClusterManagerSyncLoop()
        {
            // Waits frame by frame until the server is running, so a peer without an active server
            // never sends from this loop.
            while (!NetworkServer.active)
            {
                yield return 0f;
            }

            while (true)
            {
                yield return Timing.WaitForSeconds(1f);
                NetworkServer.SendToAll(new ClusterStatus()
                {
                    id = currentCluster != null ? currentCluster.id : "none",
                    isActive = currentCluster != null,
                    level = currentCluster != null ? currentCluster.level : -1,
                    witchDungeonKey = witchDungeonKey,
                    jungleDungeonKey = jungleDungeonKey,
                    iceDungeonKey = iceDungeonKey,
                    oceanDungeonKey = oceanDungeonKey,
                    hellDungeonKey = hellDungeonKey,
                    verommusDungeonKey = veromusDungeonKey,
                    currentTime = clock.CurrentLengthInString,
                    isRunningMythic = currentCluster != null && currentCluster.IsMythic,
                    color = ColorUtility.ToHtmlStringRGB(color)
                });
            }
        }

        private void Update()
        {
            if (NetworkServer.active)
            {
                n_color = ColorUtility.ToHtmlStringRGB(color);
                n_currentTime = clock.CurrentLengthInString;
                n_isRunningMythic = currentCluster != null ? currentCluster.IsMythic : false;
                // The colour marks which threshold clock.currentLength has reached, using the same
                // minute-to-second thresholds and order as ShouldIncreaseKeyTimes. For example,
                // timeToPlus2 of 5 compares against 300.
                if(currentCluster != null && currentCluster.IsMythic)
                {
                    if(clock.currentLength >= currentCluster.timeToPlus2 * 60f) //+2
                    {
                        ColorUtility.TryParseHtmlString("#C7FE0A",out color);
                    }else if(clock.currentLength >= currentCluster.timeToPlus1 * 60f) //+1
                    {
                        ColorUtility.TryParseHtmlString("#E6811F", out color);
                    }
                    else // falhou
                    {
                        ColorUtility.TryParseHtmlString("#FF3943",out color);
                    }
                }
            }
        }

        /// <summary>
        /// Admin console entry that goes through the same path as any other start.
        /// </summary>
        [ConsoleCommand("StartDungeon", "", AccessLevel.Admin)]
        public static void CommandStartDungeon(string id, int level)
        {
            Instance.StartDungeonById(id, level);
        }

        public void DecreaseKey(string tag)
        {
            switch (tag)
            {
                case "witch":
                    witchDungeonKey--;
                    // Clamping floors keys at 1, so decreasing a key that is already 1 leaves it
                    // at 1.
                    witchDungeonKey = Mathf.Clamp(witchDungeonKey, 1, 15);
                    break;
                case "jungle":
                    jungleDungeonKey--;
                    jungleDungeonKey = Mathf.Clamp(jungleDungeonKey, 1, 15);
                    break;
                case "ice":
                    iceDungeonKey--;
                    iceDungeonKey = Mathf.Clamp(iceDungeonKey, 1, 15);
                    break;
                case "hell":
                    hellDungeonKey--;
                    hellDungeonKey = Mathf.Clamp(hellDungeonKey, 1, 15);
                    break;
                case "ocean":
                    oceanDungeonKey--;
                    oceanDungeonKey = Mathf.Clamp(oceanDungeonKey, 1, 15);
                    break;
                // The "castle" tag maps to veromusDungeonKey.
                case "castle":
                    veromusDungeonKey--;
                    veromusDungeonKey = Mathf.Clamp(veromusDungeonKey, 1, 15);
                    break;
            }
        }

        /// <summary>
        /// Requires currentCluster. Returns 2 when currentLength is at least timeToPlus2 × 60, else
        /// 1 when it is at least timeToPlus1 × 60, else 0. For example, with timeToPlus2 6,
        /// timeToPlus1 5 and currentLength 330, 330 &lt; 360 but 330 ≥ 300, so it returns 1.
        /// </summary>
        public int ShouldIncreaseKeyTimes()
        {
            if (clock.currentLength >= currentCluster.timeToPlus2 * 60f)
            {
                return 2;
            }else if (clock.currentLength >= currentCluster.timeToPlus1 * 60f)
            {
                return 1;
            }
            return 0;
        }

        public void IncreaseKey(string tag)
        {
            switch (tag)
            {
                case "witch":
                    witchDungeonKey++;
                    // Capped at 15, so raising a key that is already 15 leaves it at 15.
                    witchDungeonKey = Mathf.Clamp(witchDungeonKey, 1, 15);
                    break;
                case "jungle":
                    jungleDungeonKey++;
                    jungleDungeonKey = Mathf.Clamp(jungleDungeonKey, 1, 15);
                    break;
                case "ice":
                    iceDungeonKey++;
                    iceDungeonKey = Mathf.Clamp(iceDungeonKey, 1, 15);
                    break;
                case "hell":
                    hellDungeonKey++;
                    hellDungeonKey = Mathf.Clamp(hellDungeonKey, 1, 15);
                    break;
                case "ocean":
                    oceanDungeonKey++;
                    oceanDungeonKey = Mathf.Clamp(oceanDungeonKey, 1, 15);
                    break;
                case "castle":
                    veromusDungeonKey++;
                    veromusDungeonKey = Mathf.Clamp(veromusDungeonKey, 1, 15);
                    break;
            }
        }

        /// <summary>
        /// Clamps any value: 0 becomes 1 and 20 becomes 15. Unknown tags change nothing.
        /// </summary>
        public void SetKey(string tag, int value)
        {
            switch (tag)
            {
                case "witch":
                    witchDungeonKey = value;
                    witchDungeonKey = Mathf.Clamp(witchDungeonKey, 1, 15);
                    break;
                case "jungle":
                    jungleDungeonKey = value;
                    jungleDungeonKey = Mathf.Clamp(jungleDungeonKey, 1, 15);
                    break;
                case "ice":
                    iceDungeonKey = value;
                    iceDungeonKey = Mathf.Clamp(iceDungeonKey, 1, 15);
                    break;
                case "hell":
                    hellDungeonKey = value;
                    hellDungeonKey = Mathf.Clamp(hellDungeonKey, 1, 15);
                    break;
                case "ocean":
                    oceanDungeonKey = value;
                    oceanDungeonKey = Mathf.Clamp(oceanDungeonKey, 1, 15);
                    break;
                case "castle":
                    veromusDungeonKey = value;
                    veromusDungeonKey = Mathf.Clamp(veromusDungeonKey, 1, 15);
                    break;
            }
        }

        public int GetKey(string tag)
        {
            switch (tag)
            {
                case "witch":
                    return (witchDungeonKey);
                case "ice":
                    return (iceDungeonKey);
                case "jungle":
                    return (jungleDungeonKey);
                case "hell":
                    return (hellDungeonKey);
                case "ocean":
                    return (oceanDungeonKey);
                case "castle":
                    return (veromusDungeonKey);
            }

            // Unknown tags yield 0, which is below the 1 to 15 range that the setters keep.
            return 0;
        }
        
        /// <summary>
        /// Server only. It reads currentCluster.id, so a cluster must be running.
        /// </summary>
        public void EndDungeon()
        {
            if (NetworkServer.active)
            {
                NetworkServer.SendToAll(new EndCluster()
                {
                    id = currentCluster.id
                });
            }
        }
        
        public void RemoteEndDungeon(EndCluster cluster)
        {
            // Only a player whose current location is one of the cluster's rooms gets the exit
            // countdown, but every receiver schedules CloseDungeon.
            if (currentCluster != null && Passport.Instance != null && currentCluster.roomList.Contains(Passport.Instance.whereIam))
            {
                exitCoroutine = Timing.RunCoroutine(ExitDungeon().CancelWith(gameObject));
            }
            // Invoke finds CloseDungeon by name, so renaming that method breaks this call without
            // a compile error.
            Invoke("CloseDungeon", 2f);
        }

        private void CloseDungeon()
        {
            // Only the server clears currentCluster. Clients follow when the next ClusterStatus
            // arrives with id "none".
            if (NetworkServer.active)
            {
                currentCluster = null;
            }
        }
        
        /// <summary>
        /// exitCounter counts from 20 down to 1, once per second. After travel to "city" is
        /// requested, it returns to -1. If Passport is gone, it stays at 1.
        /// </summary>
        public IEnumerator<float> ExitDungeon()
        {
            for (int i = 0; i < 20; i++)
            {
                exitCounter = 20 - i;
                yield return Timing.WaitForSeconds(1f);
            }

            if (Passport.Instance != null)
            {
                Passport.Instance.RequestTravel("city");
                exitCounter = -1;
            }
           
        }

        /// <summary>
        /// Unknown ids do nothing. On any peer, this sets currentCluster and runs Init. Only where
        /// the server is active does it start the mythic clock, spend a key, notify clients and
        /// raise the events.
        /// </summary>
        public void StartDungeonById(string id, int level)
        {
            var cluster = clusters.FirstOrDefault(c => c != null && c.id == id);
            if (cluster != null)
            {
                currentCluster = cluster;
                cluster.Init(level);
                if (NetworkServer.active)
                {
                    // A mythic run (level 2 or more) starts the clock at mythicTime minutes, so 8
                    // gives 480 s. It also spends one key of the dungeon whose tag equals the
                    // cluster id.
                    if (level > 1)
                    {
                        clock.Start(currentCluster.mythicTime * 60f);
                        DecreaseKey(id);
                    }

                    try
                    {
                        OnDungeonStartClient?.Invoke(null);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                    }
                    NetworkServer.SendToAll(new StartCluster()
                    {
                        id = id,
                        level = level
                    });
                    // Raised only where the server is active, so Dungeons on a pure client get no
                    // cluster through this path.
                    OnDungeonInit?.Invoke(cluster);

                }
            }
        }

        /// <summary>
        /// Client-side copy of the server's broadcast. Keys and display values are taken as sent,
        /// without clamping. currentCluster is looked up by id and set to null when the id is empty
        /// or matches no cluster.
        /// </summary>
        public void UpdateClusterStatus(ClusterStatus clusterStatus)
        {
            witchDungeonKey = clusterStatus.witchDungeonKey;
            jungleDungeonKey = clusterStatus.jungleDungeonKey;
            iceDungeonKey = clusterStatus.iceDungeonKey;
            oceanDungeonKey = clusterStatus.oceanDungeonKey;
            hellDungeonKey = clusterStatus.hellDungeonKey;
            veromusDungeonKey = clusterStatus.verommusDungeonKey;

            n_isRunningMythic = clusterStatus.isRunningMythic;
            n_color = clusterStatus.color;
            n_currentTime = clusterStatus.currentTime;
            
            if(!string.IsNullOrEmpty(clusterStatus.id))
            {
                var cluster = clusters.FirstOrDefault(c => c != null && c.id == clusterStatus.id);
                if (cluster != null)
                {
                    currentCluster = cluster;
                }
                else
                {
                    currentCluster = null;
                }
            }
            else
            {
                currentCluster = null;
            }
            
            
        }

        /// <summary>
        /// Handles StartCluster: first raises the client-start event, which resets Dungeon entry
        /// points, then replays StartDungeonById locally.
        /// </summary>
        public void ClientClusterStart(StartCluster cluster)
        {
            try
            {
                OnDungeonStartClient?.Invoke(null);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
            }
            StartDungeonById(cluster.id, cluster.level);
        }
    }
}
