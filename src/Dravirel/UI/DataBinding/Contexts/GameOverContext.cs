/*
 * Data-binding context for the game-over view. ExitMenu tears the session down in a fixed order:
 * it saves player state when a player unit exists and clears the static parallax and context
 * registries. On the server it then saves world data and stops the server. It stops the client,
 * destroys the network manager object, and finally loads the DoozyUI scene in single mode.
 */
using TordeVel.DataBinding;
using Mirror;
using Dravirel.Camera;
using Dravirel.DefinitiveNetwork;
using Dravirel.Inventory;
using Dravirel.Singletons;
using Dravirel.UI.Inventory;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dravirel.UI.DataBinding.Contexts
{
    public class GameOverContext : Context
    {
        public NetworkManager networkManager;
        public List<GameObject> GameObjectsToDestroy = new List<GameObject>();
        public GameObject GameOverView;

        public void ExitMenu()
        {
            // The saves run before any networking is stopped, so inventory, storage, tutorial,
            // radial and power-up data are written while the player still exists. An object tagged
            // Inventory with an InventoryState must be present.
            if (PlayerManager.unit != null)
            {
                GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryState>().SaveInv();
                AccessUtility.storage.Save();
                AccessUtility.tutorial.Save();
                AccessUtility.radialController.Save();
                AccessUtility.powerUpSave.Save();
            }

            ParallaxManager.parallaxes.Clear();
            ContextHolder.map.Clear();

            if (NetworkInfo.isServer)
            {
                AccessUtility.MistsOfNoyah.Save();
                // Exceptions from disconnecting or stopping are swallowed so the rest of the
                // teardown still runs.
                try
                {
                    NetworkServer.DisconnectAll();
                    networkManager.StopServer();
                }
                catch (Exception)
                {

                }
            }
            if (PlayerManager.unit != null)
            {
                try
                {
                    networkManager.StopClient();
                }
                catch (Exception)
                {

                }
            }

            UnityEngine.Object.Destroy(networkManager.gameObject);

            SceneManager.LoadScene("DoozyUI", LoadSceneMode.Single);
        }

        /// <summary>
        /// Bindable string holding the days-passed value.
        /// </summary>
        public BindProperty<string> daysPassed = new BindProperty<string>();
    }
}
