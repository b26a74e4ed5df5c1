using Dravirel.Economy;
using Dravirel.Item;
using UnityEngine;

namespace Dravirel.Singletons{
    using Inventory = Dravirel.Item.Inventory;
    //Provider class is meant to provide information referring to the target to anything asks it 
    public static class PlayerManager 
    {
        /// <summary>
        /// Subscribers are run by ThrowSpawnEvent. The null check means raising it with no
        /// listeners does nothing.
        /// </summary>
        public delegate void Spawn();
        public static event Spawn onSpawn;
        public static string heroName;
        public static GameObject instance;
        public static Unit unit;
        public static float LoadChunkTime;
        public static Inventory inventory;
        public static Wallet wallet;
        public static Vector3 spawnPoint;

        public static void ThrowSpawnEvent(){
            if(onSpawn != null)
                onSpawn.Invoke();
        }
    }
}
