using Mirror;
using UnityEngine;

namespace Dravirel.MONNetwork.Core
{
    /// <summary>
    /// Network id of a player or mob. Each object takes a fresh id from NIDManager.Main when it
    /// wakes, so copies of one prefab never share an id; messages addressed to an entity use
    /// GetID(). Instance is the local player's.
    /// </summary>
    public class NoyahID : NetworkBehaviour
    {
        public static NoyahID Instance;

        [SyncVar] public int id;

        private void Awake()
        {
            NIDManager.Main.Register(this);
        }

        private void Start()
        {
            if (isLocalPlayer)
                Instance = this;
        }

        public string GetID()
        {
            return id.ToString();
        }

        /// <summary>
        /// Takes the entity out of the registry, so lookups by its id find nothing.
        /// </summary>
        public void Unload()
        {
            NIDManager.Main.Unregister(this);
        }

        private void OnDestroy()
        {
            Unload();
            if (Instance == this)
                Instance = null;
        }
    }
}
