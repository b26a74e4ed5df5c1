/*
 * Saves and restores a chest's runtime state by delegating to one component state holder each for
 * the expiration timer, the loot and the loot provider. Save copies state out of a chest instance,
 * and Load writes it back onto an instance, so Save must run first for Load to restore real
 * values. Components missing from the object are skipped in both directions, and a null object
 * does nothing. The holders keep their values between calls, so one instance holds one chest's
 * state.
 */
using Dravirel.Loot;
using Dravirel.Utils;
using UnityEngine;

namespace Dravirel.World.Entities.State
{
    public class ChestEntityStateHolder : IStateHolder
    {
        private readonly IComponentStateHolder _timerHolder;
        private readonly IComponentStateHolder _lootHolder;
        private readonly IComponentStateHolder _lootProviderHolder;

        public ChestEntityStateHolder()
        {
            _timerHolder = new ChunkEntityExpirationTimerStateHolder();
            _lootHolder = new ChestLootStateHolder();
            _lootProviderHolder = new LootProviderStateHolder();
        }

        public void Save(GameObject objectInstance)
        {
            if (objectInstance == null) return;
            SaveComponent<ChunkEntityExpirationTimer>(objectInstance, _timerHolder);
            SaveComponent<Loot.Loot>(objectInstance, _lootHolder);
            SaveComponent<LootProvider>(objectInstance, _lootProviderHolder);
        }

        /// <summary>
        /// Components are restored in the same order as Save, but each one is handled on its own.
        /// </summary>
        public void Load(GameObject objectInstance)
        {
            if (objectInstance == null) return;
            LoadComponent<ChunkEntityExpirationTimer>(objectInstance, _timerHolder);
            LoadComponent<Loot.Loot>(objectInstance, _lootHolder);
            LoadComponent<LootProvider>(objectInstance, _lootProviderHolder);
        }

        /// <summary>
        /// Each holder is always paired with the component type it casts to, so its cast matches
        /// whenever a component is found.
        /// </summary>
        private void SaveComponent<T>(GameObject gameObject, IComponentStateHolder stateHolder)
            where T : MonoBehaviour
        {
            var component = gameObject.GetComponent<T>();
            
            if (component != null)
            {
                stateHolder.Save(component);
            }
        }
        
        private void LoadComponent<T>(GameObject gameObject, IComponentStateHolder stateHolder)
            where T : MonoBehaviour
        {
            var component = gameObject.GetComponent<T>();
            
            if (component != null)
            {
                stateHolder.Load(component);
            }
        }
    }
}
