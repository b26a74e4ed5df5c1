/*
 * Lets a client ask the master client to resend a chunk's entities. AskMasterForUpdates sends an
 * RPC to the master, whose SyncEntitiesToClients hands the request to ChunkEntitiesSynchronizer,
 * which broadcasts to all other clients.
 */
using Photon.Pun;
using UnityEngine;

namespace Dravirel.World.Entities.Network
{
    public class ChunkEntitySyncRequester : MonoBehaviour, IChunkEntitySyncRequester
    {
        private PhotonView _photonView;
        private IChunkEntitySynchronizer _entitySynchronizer;

        private void Start()
        {
            // The synchronizer must sit on the same GameObject as this requester.
            _entitySynchronizer = GetComponent<ChunkEntitiesSynchronizer>();
            _photonView = PhotonView.Get(this);
        }

        public void AskMasterForUpdates(int quadrantId, int chunkIndex)
        {
            _photonView.RPC("SyncEntitiesToClients", RpcTarget.MasterClient, quadrantId, chunkIndex);
        }

        [PunRPC]
        public void SyncEntitiesToClients(int quadrantId, int chunkIndex)
        {
            _entitySynchronizer.SyncEntities(quadrantId, chunkIndex);
        }
    }
}
