/*
 * Serializable record pairing a RelicType with a held amount.
 */
using Pathfinding.Nodes;
using Dravirel.Relics;
using Dravirel.UI;
using Dravirel.Helpers;

[System.Serializable]
public class RelicState
{
    public RelicType id;

    public int amount;
}
