/*
 * Stores one WorldEntityState per spawn position and registers itself on Awake as the shared
 * instance that WorldEntity reads from.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.DefinitiveEntitySystem {
    public class WorldEntityManager : MonoBehaviour {
        public Dictionary<string, WorldEntityState> entites = new Dictionary<string, WorldEntityState>();

        public void Awake() {
            Singletons.AccessUtility.worldEntities = this;
        }

        #region Encapsulation
        public WorldEntityState GetState(Vector2 position) {
            // The key is built from the float text, so (3.5, -2) becomes "X3.5Y-2"; only positions
            // that match exactly share a state.
            string key = $"X{position.x}Y{position.y}";

            if (entites.ContainsKey(key)) {
                return entites[key];
            } else {
                // The first request creates a fresh state, which CanSpawn reports as spawnable.
                entites.Add(key, new WorldEntityState());
                return entites[key];
            }
        }
        #endregion
    }
}
