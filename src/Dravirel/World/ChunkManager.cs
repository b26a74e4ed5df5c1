/*
 * Declares ChunkManager as a Photon MonoBehaviourPun with no members of its own.
 */
using UnityEngine;
using Dravirel.UI;
using Dravirel.Network;
using Photon.Pun;

using Dravirel.World;
using Dravirel.World.Entities;


namespace Dravirel.World
{
    public class ChunkManager : MonoBehaviourPun
    {
    }
}
