using System.Collections.Generic;
using Dravirel.Misc;
using Dravirel.NPC;
using Dravirel.Spawn;
using TMPro;
using TordeVel.GameObjectHandlers;
using UnityEngine;

/// <summary>Small parts of the chunk world: the wanderer's name over its head on the world-space canvas (it follows the
/// wanderer and goes when the wanderer despawns), and each gate's dust, placed at the gate's foot when it rises and
/// again when it lands, half a second after it starts down.</summary>
public static class ChunkUtilities
{
    public static void Build(GameObject prefabs)
    {
        var canvas = WorldScene.Obj("WorldCanvas"); // a world-space canvas: its texts stand among the world objects
        foreach (var npc in Object.FindObjectsOfType<NPCFinder>(true))
        {
            var label = WorldScene.Obj(npc.NpcName + "Name", canvas);
            label.AddComponent<TextMeshProUGUI>().text = npc.NpcName;
            label.AddComponent<WorldSpaceToCanvas>().father = npc.gameObject;
            var despawner = npc.GetComponent<DespawnerNPC>();
            if (despawner == null) continue;
            var leftovers = npc.gameObject.AddComponent<DestroyList>();
            leftovers.DestroyObjects = new List<GameObject> { label };
            despawner.OnDespawn.AddListener(leftovers.DoIt);
        }

        var dust = WorldScene.Prefab(prefabs, "GateDust", typeof(ParticleSystem));
        foreach (var gate in Object.FindObjectsOfType<GateScript>(true))
        {
            var foot = WorldScene.Obj("Foot", gate.gameObject);
            var placer = foot.AddComponent<Placer>();
            (placer.position, placer.prefab) = (foot.transform, dust);
            var landing = foot.AddComponent<Delayer>();
            landing.time = 0.5f;
            landing.OnAction.AddListener(placer.Place);
            gate.OnOpen.AddListener(placer.Place);
            gate.OnClose.AddListener(landing.Run);
        }
    }
}
