/*
 * Mirrors gathering hits across clients. EmitOn sends the chunk index, child index, damage and
 * direction to every other client. SendHitRPC finds the same gatherable through the world chunk
 * repository and subtracts the damage.
 */
using System.Linq;
using UnityEngine;
using Photon.Pun;
using Dravirel.World.Entities;
using Dravirel.World;

namespace Dravirel.ReactiveGathering.Network
{
    // Hits do gatherable, envolve Sync
    public class GatheringHitEmitter : MonoBehaviour
    {
        private PhotonView _photonView;
        private ChunkQuadrantRepository _worldChunks;

       private void Start() {
          _worldChunks = GameObject
            .FindGameObjectWithTag("WorldChunksRepository")
            .GetComponent<ChunkQuadrantRepository>();
           _photonView = PhotonView.Get(this);  
       }

        /// <summary>
        /// hitAmount is the already-truncated damage and direction the hit's direction, as onHit
        /// gets it locally; only other clients receive them.
        /// </summary>
        public void EmitOn(ChunkEntityIdentity identity, int hitAmount, int direction)
        {
            _photonView.RPC(
                "SendHitRPC", 
                RpcTarget.Others, 
                identity.chunkIndex, 
                identity.entityChildIndex,
                hitAmount,
                direction
            );
        }

        [PunRPC]
       public void SendHitRPC(int chunkIndex, int childIndex, int hitAmount, int direction) 
       {
            // Negative damage is dropped, so a message cannot raise hit points.
            if(hitAmount < 0) return;
            var gatherable = GetGatherable(chunkIndex, childIndex);
            if(gatherable != null) {
                // Damage is applied at once, with no hitDelay, and onHit runs only if the object
                // survives; for example, hp 10 hit by 10 drops to 0 with no onHit call.
                gatherable.currentHp -= hitAmount;

                // Receiving a hit never starts destruction here. On the master client, its own
                // LateUpdate check on currentHp does that, so a remote hit that brings hp to zero
                // there still destroys the object.
                if(gatherable.currentHp > 0)
                {
                    gatherable.onHit.Invoke(direction);
                }
            }
       }

       
        private Gatherable GetGatherable(int chunkIndex, int childIndex)
        {
            // Each level returns null when a piece is missing, and chunkIndex is range-checked
            // before indexing, as in the destruction emitter.
            if(_worldChunks == null || _worldChunks.chunks == null) return null;
            if(chunkIndex < 0 || chunkIndex >= _worldChunks.chunks.Count()) return null;

            var chunk = _worldChunks.chunks[chunkIndex];
            if(chunk == null || chunk.entityHolder == null || chunk.entityHolder.entities == null) return null;

            if(chunk.entityHolder.entities.ContainsKey(childIndex))
            {
                var entity = chunk.entityHolder.entities[childIndex];
                if(entity.concreteInstance != null)
                {
                    return entity.concreteInstance.GetComponent<Gatherable>();
                }
            }

            return null;
        }
    }
}
