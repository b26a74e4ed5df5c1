/*
 * Rebuilds the server's snapshot of connected players. GetClientTransform clears all three lists
 * and refills them from NetworkServer.connections. For each connection, it records the identity's
 * Transform and a ClientTransformHistory with a zero buffer. It also adds a
 * PlayerQuadrantRelationship whose observer uses quadrantManager and whose quadrant is set from
 * the player's position and quadrantCellSize. The lists share the order in which the connections
 * were enumerated, so index i refers to the same player in each.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using Dravirel.World;

namespace Dravirel.Network
{
	public class ClientTransformSync : MonoBehaviour {

        public QuadrantManager quadrantManager;

        public List<Transform> clientTransformList = new List<Transform>();
        public List<PlayerQuadrantRelationship> playerQuadrantRelationshipsList = new List<PlayerQuadrantRelationship>();
        

        public List<ClientTransformHistory> TransformHistories = new List<ClientTransformHistory>();

        public void Start() {         

            TransformHistories.Clear();
        }

        public void UpdateClientTransformList() {

        }

        public void GetClientTransform() {
            clientTransformList.Clear();
            playerQuadrantRelationshipsList.Clear();

            TransformHistories.Clear();

            List<Transform> list = new List<Transform>();

            foreach (KeyValuePair<int, NetworkConnectionToClient> pair in NetworkServer.connections) {

                // Every connection must already have a player identity, since its Transform is
                // read directly.
                var transform = pair.Value.identity.GetComponent<Transform>();
                list.Add(transform);

                TransformHistories.Add(new ClientTransformHistory() { Transform = transform, buffer = Vector2.zero});
            }

            for (int a = 0; a < list.Count; a++) {
                clientTransformList.Add(list[a].transform);
                PlayerQuadrantRelationship relationship = new PlayerQuadrantRelationship();
                relationship.Player = list[a].transform;
                relationship.QuadrantObserver = new WorldQuadrantObserver(relationship.Player, quadrantManager);
                // Starts at quadrant (0, 0), then moves to the quadrant that contains the player's
                // current position.
                relationship.CurrentQuadrant = new Quadrant(0, 0);
                relationship.CurrentQuadrant.SetNewQuadrantByPosition(relationship.Player.position, quadrantManager.quadrantCellSize);
                playerQuadrantRelationshipsList.Add(relationship);
            }
        }
        
    }
}
