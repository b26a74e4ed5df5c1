/*
 * Sets up a spawned hero on each machine. The copy this client has authority over registers itself
 * in PlayerManager, builds a confined follow camera, and loads chunks around itself. It then
 * restores inventory, storage, autosave, tutorial, radial menu and saved power-ups, and asks the
 * server to refresh the transform sync. Every other copy is made kinematic and trigger-only.
 * Commands relay player-list updates and NPC discoveries to the server.
 */
using System.Collections.Generic;
using Cinemachine;
using Mirror;
using Dravirel.Economy;
using Dravirel.Helpers;
using Dravirel.Item;
using Dravirel.NPC;
using Dravirel.Network;
using Dravirel.Save;
using Dravirel.Singletons;
using Dravirel.UI.Inventory;
using Dravirel.World;
using UnityEngine;

namespace Dravirel.DefinitiveNetwork
{
    using Inventory = Dravirel.Item.Inventory;
    public class PlayerLoad : NetworkBehaviour
    {
        public GameObject cinemachine;
        ChunkChargeDirector _chunkChargeDirector;
        ClientTransformSync TransformSync;
        public GameObject biomeConfiner;

        public void Start()
        {
            // Looked up on every copy, because the command bodies below use it when they run on
            // the server.
            TransformSync = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<ClientTransformSync>();

            if (hasAuthority)
            {
                AccessUtility.timeCounter.started = true;
                CmdHeyServerUpdateThePlayerList();

                // Drops the last seven characters, which is the "(Clone)" suffix Unity adds on
                // Instantiate; for example, "Allure(Clone)" becomes "Allure".
                PlayerManager.heroName = name.Remove(name.Length - 7, 7);
                PlayerManager.instance = gameObject;
                PlayerManager.unit = PlayerManager.instance.GetComponent<Unit>();
                PlayerManager.LoadChunkTime = UnityEngine.Time.time;
                _chunkChargeDirector = GameObject.FindGameObjectWithTag("ChunkManager")
                    .GetComponent<ChunkChargeDirector>();

                biomeConfiner = GameObject.FindGameObjectWithTag("BiomeConfiner");

                var cinema = Instantiate(cinemachine);

                cinema.transform.localPosition = new Vector3(80.95f, 0.6400002f, -10f);

                cinema.GetComponent<CinemachineVirtualCamera>().Follow = gameObject.transform;
                cinema.SetActive(true);
                // The confiner is added as a component, registered as a camera extension, and then
                // bounded by the biome confiner's composite collider.
                cinema.GetComponent<CinemachineVirtualCamera>().AddExtension(cinema.AddComponent<CinemachineConfiner>());
                cinema.GetComponent<CinemachineConfiner>().m_BoundingShape2D =
                    biomeConfiner.GetComponent<CompositeCollider2D>();
                // Passes false here, while the server passes true in Network.OnStartServer.
                _chunkChargeDirector.LoadNeededComponents(gameObject.transform, false);

                PlayerManager.inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
                PlayerManager.wallet = GetComponent<Wallet>();
                PlayerManager.spawnPoint = transform.position;

                GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryState>().LoadInv();

                AccessUtility.storage.Load();
                AccessUtility.autoSave.StartAutosave();
                AccessUtility.tutorial.Init();
                AccessUtility.radialController.Load();

                // Runs last, because AddPowerUp applies buffs through the PlayerManager.unit
                // assigned above.
                LoadPowerUps();
                return;
            }

            // Copies driven by another machine get no physics response here.
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<Collider2D>().isTrigger = true;
        }

        [Command]
        public void CmdHeyServerUpdateThePlayerList()
        {
            TransformSync.GetClientTransform();
        }

        public void FoundNpc(GameObject npcObject)
        {
            // Sent as a NetworkIdentity so that the server resolves the same NPC object.
            CmdFoundAnNpc(npcObject.GetComponent<NetworkIdentity>());
        }

        [Command]
        public void CmdFoundAnNpc(NetworkIdentity npc)
        {
            npc.GetComponent<NPCFinder>().Found();
        }
        
        public void LoadPowerUps()
        {
            // Each saved id is reapplied in order, and a repeated id is applied once per
            // occurrence.
            foreach(var s in AccessUtility.powerUpSave.Load())
            {
                AddPowerUp(s);
            }

        }

        public void AddPowerUp(string id)
        {
            PlayerManager.unit.ApplyItemBuff(id);
        }
    }
}
