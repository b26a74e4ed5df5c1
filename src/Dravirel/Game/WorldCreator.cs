/*
 * Handles world creation buttons. It copies the typed world name into World and marks the world as
 * new, and it switches PersistenceManager between single-player and multiplayer saving.
 */
using TMPro;
using UnityEngine;

namespace Dravirel.Game
{
    public class WorldCreator : MonoBehaviour
    {
        public TMP_InputField worldNameInput;
        public TMP_InputField worldDescriptionInput;
        public TMP_InputField worldPasswordInput;

        public LobbyManager LobbyManager;

        public void CreateWorld()
        {
            World.worldName = worldNameInput.text;

            // Marking the world as new makes PersistenceManager.AddWorld store the chosen slot in
            // World.index.
            World.worldNew = true;

            World.description = "";
            World.password = "";
        }

        public void SetSinglePlayer()
        {
            PersistenceManager.isMultiplayer = false;
            Debug.Log("Is Multiplayer: " + PersistenceManager.isMultiplayer);
        }

        public void SetMultiPlayer()
        {
            PersistenceManager.isMultiplayer = true;
            Debug.Log("Is Multiplayer: " + PersistenceManager.isMultiplayer);
        }
    }
}
