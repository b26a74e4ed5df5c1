/*
 * Empty serializable RuleTile subclass that adds an editor create-menu entry for isometric tiles.
 */
using System;

namespace UnityEngine
{
	[Serializable]
	[CreateAssetMenu(fileName = "New Isometric Rule Tile", menuName = "Tiles/Isometric Rule Tile")]
	public class IsometricRuleTile : RuleTile
	{
	}
}
