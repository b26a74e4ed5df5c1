/*
 * Defines Mirror network messages for dungeon cluster status, room progress, and the start and end
 * of a cluster; each is a struct implementing NetworkMessage, so its fields are serialized one by
 * one.
 */
using Mirror;

namespace Dravirel.Rooms.Dungeons
{
    public struct ClusterStatus : NetworkMessage
    {
        public string id;
        public bool isActive;
        public int level;
        public int witchDungeonKey;
        public int jungleDungeonKey;
        public int iceDungeonKey;
        public int oceanDungeonKey;
        public int hellDungeonKey;
        public int verommusDungeonKey;
        public bool isRunningMythic;
        /// <summary>
        /// The time and color travel as strings, so the sender and receiver must agree on their
        /// formats.
        /// </summary>
        public string currentTime;
        public string color;
    }

    public struct DungeonState : NetworkMessage
    {
        public string roomId;
        public float currentProgress;
    }

    public struct StartCluster : NetworkMessage
    {
        public string id;
        public int level;
    }

    public struct EndCluster : NetworkMessage
    {
        public string id;
    }
}
