/*
 * Holds a single EntityDirector reference as a chunk's saved entity state.
 */
using Dravirel.Entity;
using Dravirel.World;
using Dravirel.World.Entities;
using UnityEngine;
using MoreMountains.Feedbacks;
using Dravirel.Misc;
using Dravirel.DefinitiveNetwork;
using Dravirel.Singletons;
using Dravirel.Scriptable;
using Dravirel.Repositories;
namespace Dravirel.Save{
    public class ChunkState{
        public EntityDirector entities;
    }
}
