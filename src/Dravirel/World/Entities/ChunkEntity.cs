/*
 * Holds one spawnable entity's data and runs its expiration countdown. Both constructors pick a
 * state holder from the type. They also fetch the DynamicEntityQueue and ChestTimerSync components
 * from objects found by tag, so those tagged objects must exist when an entity is built. After
 * EntityInstantiator has spawned the instance and assigned identity, a ChunkEntityExpirationTimer
 * starts ExpirationTimerRoutine. That routine counts down in real seconds and reports each tick
 * over the network. At zero it removes the entity from its EntityHolder, hands it to the cooldown
 * queue and hides the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dravirel.Scriptable;
using Dravirel.Treasures.Network;
using Dravirel.Utils;
using Dravirel.World.Entities.State;
using UnityEngine;

namespace Dravirel.World.Entities
{
    using Time = UnityEngine.Time;
    [Serializable]
    public class ChunkEntity
    {
        public ChunkEntityType type;
        public int variation;
        public int childIndex;
        public GameObject prefab;
        public int globalCooldown;
        public float spawnProbability;
        public int idOnEntitiesIndex;
        public IStateHolder state;
        public float expirationTime;
        public float currentExpirationTime;

        public GameObject concreteInstance;

        public ChunkEntityIdentity identity;

        private DynamicEntityQueue _cooldownQueue;
        private ChestTimerSync _chestTimerSync;
        

        public ChunkEntity(
            ChunkEntityType type,
            GameObject prefab,
            int globalCooldown)
        {
            this.type = type;
            this.prefab = prefab;
            this.globalCooldown = globalCooldown;
            state = StateHolderSelector.Select(type);
            
            _cooldownQueue = GameObject.FindGameObjectWithTag("DynamicEntityQueue").GetComponent<DynamicEntityQueue>();
            _chestTimerSync = GameObject.FindGameObjectWithTag("LootSynchronizers").GetComponent<ChestTimerSync>();
            // This starting value holds only until ExpirationTimerRoutine overwrites it with
            // expirationTime.
            currentExpirationTime = 100;
        }

        public ChunkEntity(
            ChunkEntityType type,
            GameObject prefab,
            int globalCooldown,
            float spawnProbability)
        {
            this.type = type;
            this.prefab = prefab;
            this.globalCooldown = globalCooldown;
            state = StateHolderSelector.Select(type);
            this.spawnProbability = spawnProbability;

            _cooldownQueue = GameObject.FindGameObjectWithTag("DynamicEntityQueue").GetComponent<DynamicEntityQueue>();
            _chestTimerSync = GameObject.FindGameObjectWithTag("LootSynchronizers").GetComponent<ChestTimerSync>();
            currentExpirationTime = 100;
        }

        /// <summary>
        /// Handles the expiration timer routine.
        /// </summary>
        /// <returns></returns>
        public IEnumerator ExpirationTimerRoutine()
        {
            currentExpirationTime = expirationTime;
            // The countdown runs in whole real-time seconds, so a fractional time rounds up. For
            // example, 3.5 steps through 2.5, 1.5, 0.5 and -0.5 and sends 2, 1, 0, 0, because the
            // int cast truncates toward zero. A zero or negative time skips the loop and finishes
            // at once.
            while (currentExpirationTime > 0)
            {
                yield return new WaitForSecondsRealtime(1);

                currentExpirationTime--;

                _chestTimerSync.UpdateTimeOverNetwork(identity.chunkIndex, identity.entityChildIndex, (int)currentExpirationTime);
            }

            _chestTimerSync.RemoveChest(identity.chunkIndex, identity.entityChildIndex);

            UnloadFromEntityHolder(identity.entityHolder);
            // The cast needs this object to be a DynamicChunkEntity; for any other ChunkEntity it
            // throws InvalidCastException.
            _cooldownQueue.EnqueueEntity((DynamicChunkEntity)this);

            if(concreteInstance != null)
            {
                concreteInstance.SetActive(false);
            }
        }

        /// <summary>
        /// Unloads the entity instance for a given holder, by removing it from the entity holder's dictionary.
        /// </summary>
        /// <param name="holder">The entity holder, in which the entity will be unloaded.</param>
        public void UnloadFromEntityHolder(EntityHolder holder)
        {
            // When childIndex is not a key, Dictionary.Remove returns false without throwing.
            holder.entities.Remove(this.childIndex);
        }
    }

}
