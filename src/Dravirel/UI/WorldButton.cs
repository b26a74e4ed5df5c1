/*
 * Shows one world save slot. Each time it loads, it reads the save at index, from the multiplayer
 * set when PersistenceManager.isMultiplayer is on. It then shows either a load button with the
 * world's name or a create button. SelectWorld then copies the chosen slot into the static
 * Game.World fields.
 */
using TMPro;
using Dravirel.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Dravirel.Save;

namespace Dravirel.UI
{
    public class WorldButton : MonoBehaviour
    {
        public int index;
        public Save.World world;
        public LobbyManager LobbyManager;
        public TextMeshProUGUI textMesh;
        public GameObject createBtn;
        public GameObject loadBtn;

        /// <summary>
        /// Unity runs OnEnable before Start, so on first activation the slot is loaded twice.
        /// </summary>
        public void Start()
        {
            LoadWorld();
        }

        public void OnEnable()
        {
            LoadWorld();
        }

        public void LoadWorld()
        {
            if(PersistenceManager.isMultiplayer)
            {
                world = PersistenceManager.GetWorld(index, true);
            }
            else
            {
                world = PersistenceManager.GetWorld(index);
            }
            

            if(world != null)
            {
                createBtn.SetActive(false);
                loadBtn.SetActive(true);

                // Only slot 0 takes the EventSystem selection, so the first slot starts focused
                // whether or not it holds a save.
                if (this.index == 0)
                {
                    EventSystem.current.SetSelectedGameObject(loadBtn);
                }

                textMesh.text = world.name;
            }
            else
            {
                // On an empty slot textMesh is left unchanged and keeps whatever text it had
                // before.
                createBtn.SetActive(true);
                loadBtn.SetActive(false);

                if (this.index == 0)
                {
                    EventSystem.current.SetSelectedGameObject(createBtn);
                }
            }           
        }

        /// <summary>
        /// Copies the chosen save into the static Game.World fields. An empty slot, where world is
        /// null, marks worldNew and leaves the save fields at their defaults.
        /// </summary>
        public void SelectWorld()
        {
            Game.World.id = world != null ? world.id : default;
            Game.World.index = index;
            Game.World.worldName = world != null ? world.name : default;
            Game.World.worldNew = (world == null) ? true : false;
            Game.World.seed = world != null ? world.seed : default;
        }
    }
}
