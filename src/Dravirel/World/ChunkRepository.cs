/*
 * Holds a list of chunks and forwards world saving and loading to PersistenceManager, using the
 * current world index.
 */
using System.Collections.Generic;
using UnityEngine;
using Dravirel.Game;
using Photon.Pun;

namespace Dravirel.World
{
    public class ChunkRepository : MonoBehaviour
    {
        public List<Chunk> chunks = new List<Chunk>();
        /// <summary>
        /// Fetches the world with the multiplayer flag false before saving, while LoadWorldEntities
        /// passes the current isMultiplayer setting.
        /// </summary>
        public void SaveWorld()
        {
            PersistenceManager.GetWorld(Dravirel.Game.World.index, false);
            PersistenceManager.SaveNoyah();
        }

        public void LoadWorldEntities()
        {
            PersistenceManager.GetWorld(Dravirel.Game.World.index, PersistenceManager.isMultiplayer);
        }
    }
}
