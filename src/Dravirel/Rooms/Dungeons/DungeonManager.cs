/*
 * Singleton registry of Dungeons, which register themselves in their Awake. On the server, a
 * coroutine tied to this GameObject's lifetime broadcasts a DungeonState with progress and room id
 * for each dungeon of the current cluster while that cluster is active. UpdateDungeon applies a
 * received state to the first dungeon whose RoomID matches. The class also holds two scaling
 * curves.
 */
using System.Collections.Generic;
using System.Linq;
using DebuggingEssentials;
using MEC;
using Mirror;
using Dravirel.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dravirel.Rooms.Dungeons
{
    public class DungeonManager : MonoBehaviour
    {
        public static DungeonManager Instance;
        /// <summary>
        /// Keyed from 1 at 0 to 4 at 15.
        /// </summary>
        public AnimationCurve mythicHpBonus = new AnimationCurve(new Keyframe(0,1), new Keyframe(15,4f));

        public AnimationCurve perPlayerBonus = new AnimationCurve(new Keyframe(0,1.6f), new Keyframe(8,1.9f));
        
        public List<Dungeon> dungeons = new List<Dungeon>();
        private RoomClusterManager _roomClusterManager;
        private void Awake()
        {
            Instance = this;
            // RoomClusterManager must be on the same GameObject, because NetworkLoop reads
            // currentCluster from it.
            _roomClusterManager = GetComponent<RoomClusterManager>();
        }
        
        private void Start()
        {
            Timing.RunCoroutine(NetworkLoop().CancelWith(gameObject));
        }
        
        private void Update()
        {
        }
        
        public void Register(Dungeon dungeon)
        {
            dungeons.Add(dungeon);
        }

        private IEnumerator<float> NetworkLoop()
        {
            while (true)
            {

                if (NetworkServer.active)
                {
                    if (_roomClusterManager.currentCluster != null && _roomClusterManager.currentCluster.isActive)
                    {
                        var clusterId = _roomClusterManager.currentCluster.id;
                        foreach (var dg in dungeons)
                        {
                            // Sends are staggered by 0.25 s, so three dungeons in the cluster take
                            // about 0.75 s per sweep, plus the 1 s pause.
                            if (dg.clusterId == clusterId)
                            {
                                NetworkServer.SendToAll(new DungeonState()
                                {
                                    currentProgress = dg.currentProgress,
                                    roomId = dg.RoomID
                                });
                                yield return Timing.WaitForSeconds(0.25f);
                            }
                        }
                    }
                }
                yield return Timing.WaitForSeconds(1f);
            }
        }

        public void UpdateDungeon(DungeonState state)
        {
            // If several dungeons share a RoomID, only the first registered one receives the
            // state.
            var dg = dungeons.FirstOrDefault(d => d.RoomID == state.roomId);
            if (dg != null)
            {
                dg.currentProgress = state.currentProgress;
            }
        }
    }
}
