/*
 * Serialized data holding a world index and a list of chunk entities for one object.
 */
using System.Collections.Generic;
using Dravirel.World.Entities.Network;
using Dravirel.World.Entities.State;
using UnityEngine;

namespace Dravirel.World.Entities
{
    public class ChunkDetails : MonoBehaviour
    {
        public int worldIndex;
        public List<ChunkEntity> entities;
    }
}
