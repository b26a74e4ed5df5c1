// Stand-in for Unity's 2D Tilemap Extras rule tiles: the base classes of src/UnityEngine/*RuleTile*.cs and their neighbour rule type.
using System;

namespace UnityEngine.Tilemaps
{
    public abstract partial class TileBase : ScriptableObject { }
}

namespace UnityEngine
{
    public partial class RuleTile : Tilemaps.TileBase
    {
        public virtual Type m_NeighborType => typeof(TilingRuleOutput.Neighbor);

        [Serializable]
        public class TilingRuleOutput
        {
            public class Neighbor { public const int This = 1; public const int NotThis = 2; }
        }
    }

    public partial class HexagonalRuleTile : RuleTile { }
}
