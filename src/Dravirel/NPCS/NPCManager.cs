/*
 * Tracks the world's NPCs by id and spawns their prefabs over the network. SpawnNpcs first copies
 * each NPC's alive flag from the current world save, resumes a saved invasion if one was in
 * progress, and then instantiates and network-spawns every NPC still alive at its point.
 * SetNPCAsDead marks one NPC dead, and ReviveNpcs later respawns every dead one. NPC.ToNpcState
 * builds the NPCStates save entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using Dravirel.Invasion;
using UnityEngine;
using Mirror;
using Dravirel.Corruption;

namespace Dravirel.NPCS
{
    [Serializable]
    public class NPCState
    {
        public string id;
        public bool isAlive;
    }

    [Serializable]
    public class NPC
    {
        public string id;
        public GameObject prefab;
        public Transform point;
        public bool isAlive;

        /// <summary>
        /// Only the id and alive flag go into the save entry; prefab and point come from the scene
        /// configuration.
        /// </summary>
        public NPCStates ToNpcState()
        {
            return new NPCStates() {id = id, isAlive = isAlive};
        }
    }

    public class NPCManager : MonoBehaviour
    {
        public static NPCManager Instance;

        private void Awake()
        {
            Instance = this;
        }

        public void ReviveNpcs()
        {
            foreach (var npc in npcs)
            {
                if (npc != null && !npc.isAlive)
                {
                    // The NPC is marked alive before it is spawned, so a second call does not
                    // spawn it twice.
                    npc.isAlive = true;
                    var go = Instantiate(npc.prefab, npc.point.position, Quaternion.identity);
                    // Forces z to 0 so the NPC sits on the 2D plane whatever the point's depth.
                    go.transform.position = new Vector3(npc.point.position.x, npc.point.position.y, 0f);
                    var ctrl = go.GetComponent<NPCController>();
                    ctrl.id = npc.id;
                    ctrl.point = npc.point;
                    // The controller's id and point are set before spawning, so SetNPCAsDead can
                    // later match this instance back to its entry.
                    NetworkServer.Spawn(go);
                }
            }
        }

        public void SpawnNpcs()
        {
            // Errors while reading the save are logged and swallowed, so NPCs fall back to their
            // configured isAlive values.
            try
            {
                if (NoyahSave.Instance.currentWorld != null)
                {
                    WorldState world = NoyahSave.Instance.currentWorld;

                    if (world.npcStates != null)
                    {
                        foreach (var npc in npcs)
                        {
                            // NPCs are matched to saved entries by id. NPCs without a saved entry
                            // keep their configured flag.
                            NPCStates state = world.npcStates.FirstOrDefault(n => n != null && n.id == npc.id);
                            if (state != null)
                            {
                                npc.isAlive = state.isAlive;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }

            // The invasion is resumed before the alive NPCs are instantiated.
            if (InvasionManager.Instance != null && NoyahSave.Instance != null &&
                NoyahSave.Instance.currentWorld != null && NoyahSave.Instance.currentWorld.invasionInProgress)
            {
                InvasionManager.Instance.StartCorruptionInvasion();
            }

            foreach (var npc in npcs)
            {
                if (npc != null && npc.isAlive)
                {
                    var go = Instantiate(npc.prefab, npc.point.position, Quaternion.identity);
                    go.transform.position = new Vector3(npc.point.position.x, npc.point.position.y, 0f);
                    var ctrl = go.GetComponent<NPCController>();
                    ctrl.id = npc.id;
                    ctrl.point = npc.point;
                    NetworkServer.Spawn(go);
                }
            }
        }

        public void
            SetNPCAsDead(NPCController instance) //Servidor acionará para marcar morte do NPC naquele mundo/dungeon
        {
            // Matches by id, taking the first entry; an unknown id leaves the list unchanged.
            var npc = npcs.FirstOrDefault(n => n.id == instance.id);
            if (npc != null) npc.isAlive = false;
        }


        /// <summary>
        /// Configured per scene. Only the isAlive flags change at runtime, through the save load,
        /// death and revive methods above.
        /// </summary>
        public List<NPC> npcs = new List<NPC>();
    }
}
