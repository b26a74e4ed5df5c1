/*
 * Serializable stash as nested item lists; a new instance starts at stashTier 1 with no groups.
 */
using System.Collections.Generic;
using Pathfinding.Nodes;
using Dravirel.Relics;
using Dravirel.UI;
using Dravirel.Helpers;


[System.Serializable]
public class StashState
{
  

    public List<List<ItemState>> stash = new List<List<ItemState>>();

    public int stashTier = 1;

    
}
