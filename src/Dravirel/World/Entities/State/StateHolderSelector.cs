/*
 * Maps a chunk entity type to a new state holder; only chests have one, and every other type gets
 * null.
 */
using Dravirel.Utils;

namespace Dravirel.World.Entities.State
{
    public class StateHolderSelector
    {
        public static IStateHolder Select(ChunkEntityType entityType)
        {
            if (entityType == ChunkEntityType.Chest)
            {
                return new ChestEntityStateHolder();
            }

            return null;
        }
    }
}
