/*
 * A quadrant observer whose QuadrantChanged returns true on every call, so callers treat each poll
 * as a change. The constructor stores what the given ClientTransformSync exposes as
 * TransformHistories in histories.
 */
using Dravirel.Network;
using System.Collections.Generic;
using Dravirel.World.Entities;
using Photon.Pun;
using UnityEngine;

namespace Dravirel.World
{
    public class WorldMasterQuadrantObserver : IQuadrantObserver
    {
        public List<ClientTransformHistory> histories;

        public Transform Reference { get; set; }

        private int _previousPlayersListSize;
        private int _currentPlayersListSize;

        private ClientTransformSync _clientTransformSync;
        private List<PlayerQuadrantRelationship> _playersQuadrantRelationships;
        private QuadrantManager _quadrantManager;

        public WorldMasterQuadrantObserver(QuadrantManager quadrantManager, ClientTransformSync clientTransformSync)
        {
            _clientTransformSync = clientTransformSync;
            histories = _clientTransformSync.TransformHistories;
        }

        public bool QuadrantChanged()
        {
            return true;
        }


    }   
    
}
