using UnityEngine;

namespace Noyah.Old.World
{
    /// <summary>
    /// One room of the old world row: which room prefab, and where it stands.
    /// </summary>
    public struct Chunk
    {
        public int roomID;
        public Vector2 position;
    }
}
