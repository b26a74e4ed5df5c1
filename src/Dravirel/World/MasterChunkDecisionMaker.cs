/*
 * Two decision makers for chunk loading, one for a client and one for the master peer, each
 * building a quadrant observer when constructed. The client's observer follows a reference
 * transform; the master's follows the clients tracked by ClientTransformSync. Both CanDo methods
 * return true on every call.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.World
{
    using Time = UnityEngine.Time;
    public class ChunkLoadClientDecisionMaker : IChunkChargeDecisionMaker
    {
        private IQuadrantObserver _quadrantObserver;
        public ChunkLoadClientDecisionMaker(Transform reference, QuadrantManager quadrantManager)
        {
            _quadrantObserver = new WorldQuadrantObserver(reference, quadrantManager);
        }
        /// <summary>
        /// Returns true on every call.
        /// </summary>
        public bool CanDo()
        {
            var oldestTime = Time.time - 5;
            var lastLoadTime = Singletons.PlayerManager.LoadChunkTime;
            return true;
        }
    }

    public class ChunkLoadMasterDecisionMaker : IChunkChargeDecisionMaker
    {
        private QuadrantManager _quadrantManager;
        private IQuadrantObserver _quadrantObserver;
        private Network.ClientTransformSync _clientTransformSync;
        private List<Transform> _players;

        public ChunkLoadMasterDecisionMaker(QuadrantManager quadrantManager, Network.ClientTransformSync clientTransformSync)
        {
            _quadrantManager = quadrantManager;
            _quadrantObserver = new WorldMasterQuadrantObserver(quadrantManager, clientTransformSync);
            _clientTransformSync = clientTransformSync;
            // Holds the same list object as clientTransformSync.clientTransformList, so later
            // changes to that list show here.
            _players = clientTransformSync.clientTransformList;
        }

        /// <summary>
        /// Returns true on every call, like the client version.
        /// </summary>
        public bool CanDo()
        {
            var oldestTime = Time.time - 5;
            var lastLoadTime = Singletons.PlayerManager.LoadChunkTime;
            return true;
        }
    }
}
