/*
 * Sends a gatherable's destruction to other clients as its chunk index plus child index within
 * that chunk, and applies destructions received from others. The receiver looks the entity up in
 * the world chunk repository. If the entity has a live instance that is not yet destructed, it
 * marks it, invokes onDestructed with 0 and deactivates it, without throwing loot.
 */
using System.Linq;
using UnityEngine;
using Photon.Pun;
using Dravirel.World.Entities;
using Dravirel.World;

namespace Dravirel.ReactiveGathering.Network
{
    // Destruicao do gatherable, envolve Sync
    public class GatheringDestructionEmmiter : MonoBehaviour
    {
       private PhotonView _photonView;
        private ChunkQuadrantRepository _worldChunks;

      private void Start() {
          _worldChunks = GameObject
            .FindGameObjectWithTag("WorldChunksRepository")
            .GetComponent<ChunkQuadrantRepository>();
           _photonView = PhotonView.Get(this);  
       }
        public void EmitOn(ChunkEntityIdentity identity)
        {
           
            // Sent only to others, because the sender has already run destruction itself.
            _photonView.RPC(
                "SendDestructedRPC", 
                RpcTarget.Others, 
                identity.chunkIndex, 
                identity.entityChildIndex
            );
        }

        [PunRPC]
        public void SendDestructedRPC(int chunkIndex, int childIndex) 
        {
            var gatherable = GetGatherable(chunkIndex, childIndex);
            // A missing chunk, an unknown child index or an entity with no instance turns the
            // message into a no-op instead of an error.
            if(gatherable != null)
            {
                if(!gatherable.destructed)
                {
                    gatherable.destructed = true;
                    gatherable.onDestructed.Invoke(0);
                    gatherable.gameObject.SetActive(false);
                }
            }
        }

        private Gatherable GetGatherable(int chunkIndex, int childIndex)
        {
            // Each level returns null when a piece is missing, and chunkIndex is range-checked
            // before it is used as an index.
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
