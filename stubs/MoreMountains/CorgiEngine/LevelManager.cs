// Stand-in for MoreMountains.CorgiEngine: LevelManager keeps the level's players and points the camera at one; MovingPlatform and the camera events.
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public enum MMCameraEventTypes { SetTargetCharacter, StartFollowing, StopFollowing }

    /// Tells the cameras to change target or start/stop following.
    public struct MMCameraEvent
    {
        public MMCameraEventTypes EventType;
        public Character TargetCharacter;

        public MMCameraEvent(MMCameraEventTypes eventType, Character targetCharacter = null)
        {
            EventType = eventType;
            TargetCharacter = targetCharacter;
        }

        public static void Trigger(MMCameraEventTypes eventType, Character targetCharacter = null)
            => MMEventManager.TriggerEvent(new MMCameraEvent(eventType, targetCharacter));
    }

    public class LevelManager : MMSingleton<LevelManager>
    {
        public List<Character> Players { get; protected set; } = new List<Character>();

        /// Starts the level for this player object: its Character joins the players and the camera follows it.
        public virtual void StartGame(GameObject player)
        {
            var character = player != null ? player.GetComponent<Character>() : null;
            if (character != null && !Players.Contains(character)) Players.Add(character);
            MMCameraEvent.Trigger(MMCameraEventTypes.SetTargetCharacter, character);
            MMCameraEvent.Trigger(MMCameraEventTypes.StartFollowing);
        }
    }

    /// A platform that travels its path points.
    public class MovingPlatform : MMPathMovement
    {
    }
}
