/*
 * Sends chunk entity changes to other players over Photon RPCs, addressed by quadrant ID and chunk
 * index. Each public sender calls photonView.RPC by method name. Marking a chunk as loaded and
 * loading a dynamic entity each queue UpdateChunkRPC after the main call. Start caches the
 * ChunkManager and PhotonView from this object, the four repository components from the object
 * tagged EntityRepository, and the DynamicEntityManager from the one tagged EntityManager.
 * GetChunkComponents fills the ChunkManager and EntityCooldownManager lazily.
 */
using System.Collections.Generic;
using Dravirel.World;
using Dravirel.World.Entities;
using Mirror;
using UnityEngine;
using Photon.Pun;
using Dravirel.Repositories;

namespace Dravirel.Network {
    public class ChunkEntitySync : MonoBehaviour {
        ChunkManager chunkManager;
        /// <summary>
        /// Set in Start, and every sender uses it, so no sender may run before Start.
        /// </summary>
        PhotonView photonView;

        EntityCooldownManager _entityCooldownManager;

        List<Chunk> tempChunkList;
        Chunk tempChunk;
        DynamicChunkEntity tempDynamicEntity;

        OreRepository oreRepository;
        Dravirel.World.EntityInstantiatorDeprecated _entityInstantiatorDeprecated;

        HerbRepository herbRepository;
        VineRepository vineRepository;

        DynamicEntityManager dynamicEntityManager;

        private void Start() {
            chunkManager = GetComponent<ChunkManager>();
            photonView = PhotonView.Get(this);
            // FindGameObjectWithTag returns a single object, so all four repository components
            // must sit on that one EntityRepository-tagged object.
            oreRepository = GameObject.FindGameObjectWithTag("EntityRepository").GetComponent<OreRepository>();
            _entityInstantiatorDeprecated = GameObject.FindGameObjectWithTag("EntityRepository").GetComponent<Dravirel.World.EntityInstantiatorDeprecated>();
            herbRepository = GameObject.FindGameObjectWithTag("EntityRepository").GetComponent<HerbRepository>();
            vineRepository = GameObject.FindGameObjectWithTag("EntityRepository").GetComponent<VineRepository>();
            dynamicEntityManager = GameObject.FindGameObjectWithTag("EntityManager").GetComponent<DynamicEntityManager>();
        }

        public void SetChunkAsEntitiesLoaded(int quadrantID, int chunkIndex) {
            // OthersBuffered skips the sender and keeps the call in the room buffer, so players
            // who join later also receive it.
            photonView.RPC("SetChunkAsEntitiesLoadedRPC", RpcTarget.OthersBuffered,
                new object[] { quadrantID, chunkIndex });
            // Sent after the load notice and also buffered, so receivers get both calls in this
            // order.
            photonView.RPC("UpdateChunkRPC", RpcTarget.OthersBuffered,
                new object[] { quadrantID, chunkIndex });
        }


        [PunRPC]
        public void SetChunkAsEntitiesLoadedRPC(int quadrantID, int chunkIndex) {
        }

        public void GenerateNewEntityOnChunk(int quadrantID, int chunkIndex, int childIndex, ChunkEntityType type, int entityVariationIndex) {
            // The order of the object array must match the parameters of
            // GenerateNewEntityOnChunkRPC, because Photon passes the values to them by position.
            photonView.RPC("GenerateNewEntityOnChunkRPC", RpcTarget.OthersBuffered,
                new object[] { quadrantID, chunkIndex, childIndex, type, entityVariationIndex });
        }

        [PunRPC]
        public void GenerateNewEntityOnChunkRPC(int quadrantID, int chunkIndex, int childIndex, ChunkEntityType type, int entityVariationIndex) {
        }


        public void LoadAndUpdateDynamicEntitiesOnChunk(int quadrantID, int chunkIndex, int childIndex, ChunkEntityType type, int entityVariationIndex, int index) {
            // Carries the extra index argument, and it is likewise followed by a buffered
            // UpdateChunkRPC for the same chunk.
            photonView.RPC("GenerateNewDynamicEntityOnChunkRPC", RpcTarget.OthersBuffered,
                new object[] {quadrantID, chunkIndex, childIndex, type, entityVariationIndex, index});
            photonView.RPC("UpdateChunkRPC", RpcTarget.OthersBuffered,
                new object[] {quadrantID, chunkIndex});
        }

        [PunRPC]
        public void GenerateNewDynamicEntityOnChunkRPC(int quadrantID, int chunkIndex, int childIndex, ChunkEntityType type, int entityVariationIndex, int index) {
        }

        public void RemoveDynamicChunkEntity(int quadrantID, int chunkIndex, int childIndex) {
            // Others is not buffered, so players who join later do not receive this removal,
            // although they do receive the buffered generation calls.
            photonView.RPC("RemoveDynamicChunkEntityRPC", RpcTarget.Others,
                new object[] { quadrantID, chunkIndex, childIndex });
        }

        [PunRPC]
        public void RemoveDynamicChunkEntityRPC(int quadrantID, int chunkIndex, int childIndex) {
        }


        List<Chunk> tempChunks = new List<Chunk>();

        [PunRPC]
        public void UpdateChunkRPC(int quadrantID, int chunkIndex) {
        }

        private void GetChunkComponents() {

            if (chunkManager == null) {
                chunkManager = chunkManager = GetComponent<ChunkManager>();
            }

            if (_entityCooldownManager == null) {
                // The lookup by tag happens only when nothing is cached yet, which avoids
                // repeating the scene search.
                _entityCooldownManager = GameObject.FindGameObjectWithTag("EntityCooldownManager").GetComponent<EntityCooldownManager>();
            }
        }




    }
}
