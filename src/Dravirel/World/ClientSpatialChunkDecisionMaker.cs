/*
 * Decides whether the client should reload chunks. CanDo returns true only when the player's unit
 * exists and its GPS world coordinate differs from the one stored in buffer at the last true
 * result.
 */
using UnityEngine;
using Photon.Pun;

namespace Dravirel.World
{
    public class ClientSpatialChunkDecisionMaker : IChunkChargeDecisionMaker
    {
        public Vector2 buffer = Vector2.zero;
        public Transform transform;

        public bool CanDo()
        {
            if (Singletons.PlayerManager.unit != null)
            {
                if (transform == null)
                {
                    transform = Singletons.PlayerManager.unit.transform;
                }

                if (transform != null)
                {
                    var actual = GPS.GetPositionInWorld(transform.position).coordinate;
                    // buffer starts at zero, so a first check with the unit at coordinate (0,0)
                    // returns false.
                    if (actual != buffer)
                    {
                        buffer = actual;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
