using System.Linq;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using UnityEngine;

/// <summary>The witch's dungeon room's respawn: its entry point is the room's spawn point, and a checkpoint on the way
/// to the mobs moves it there when the hero passes.</summary>
public static class WorldDungeonParts
{
    public static void Build()
    {
        var room = Object.FindObjectOfType<RoomManager>().roomList.rooms.First(r => r.id == "w1").prefab;
        var dungeon = room.GetComponent<Dungeon>();
        dungeon.entryPoint = room.GetComponent<RoomData>().spawnPoints[0].transform;
        var checkpoint = WorldScene.Obj("Checkpoint", room.transform.GetChild(0).gameObject);
        checkpoint.transform.localPosition = new Vector3(12f, 0f, 0f);
        checkpoint.AddComponent<BoxCollider2D>().isTrigger = true;
        checkpoint.AddComponent<DungeonCheckpoint>().dungeon = dungeon;
    }
}
