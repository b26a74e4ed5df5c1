// Stand-in for Unity's 2D Tilemap Extras rule tiles: the base classes of src/UnityEngine/*RuleTile*.cs, keeping their rules as data.
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public abstract partial class TileBase : ScriptableObject { }
}

namespace UnityEngine
{
    public partial class RuleTile : Tilemaps.TileBase
    {
        public virtual Type m_NeighborType => typeof(TilingRuleOutput.Neighbor);
        public Sprite m_DefaultSprite;
        public GameObject m_DefaultGameObject;
        public List<TilingRule> m_TilingRules = new List<TilingRule>();

        [Serializable]
        public class TilingRuleOutput
        {
            public Sprite[] m_Sprites = new Sprite[1];
            public GameObject m_GameObject;
            public class Neighbor { public const int This = 1; public const int NotThis = 2; }
        }

        [Serializable]
        public class TilingRule : TilingRuleOutput
        {
            public List<int> m_Neighbors = new List<int>();
            public List<Vector3Int> m_NeighborPositions = new List<Vector3Int>();
        }
    }

    public partial class HexagonalRuleTile : RuleTile
    {
        public bool m_FlatTop;
    }
}
