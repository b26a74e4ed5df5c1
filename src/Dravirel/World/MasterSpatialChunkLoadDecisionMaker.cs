/*
 * Decides whether chunk loading should run. It does so by checking whether any client has moved
 * into a different chunk cell since its last recorded cell. The histories list is shared by
 * reference with ClientTransformSync. Each history's buffer stores the last cell seen.
 */
using System.Collections.Generic;
using Dravirel.Network;
using UnityEngine;

namespace Dravirel.World
{
    public class MasterSpatialChunkLoadDecisionMaker : IChunkChargeDecisionMaker
    {
        private QuadrantManager _quadrantManager;
        private IQuadrantObserver _quadrantObserver;
        private ClientTransformSync _clientTransformSync;
        private List<Transform> _players;
        public List<ClientTransformHistory> histories;

        public MasterSpatialChunkLoadDecisionMaker(QuadrantManager quadrantManager, ClientTransformSync clientTransformSync)
        {
            _clientTransformSync = clientTransformSync;
            histories = _clientTransformSync.TransformHistories;
        }

        public bool CanDo()
        {
            for (int i = 0; i < histories.Count; i++)
            {
                ClientTransformHistory history = histories[i];
                Vector2 value = GPS.GetPositionInWorld(history.Transform.position).coordinate;

                if (value != history.buffer)
                {
                    Debug.LogWarning("IRINABI");
                    history.buffer = value;
                    // Returns at the first change found. Only that history's buffer is updated,
                    // and other clients that changed cells are caught on later calls, one per
                    // call.
                    return true;
                }
            }

            return false;
        }
    }
}
