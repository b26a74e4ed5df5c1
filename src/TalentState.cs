/*
 * Serializable pair of a talent id and its level.
 */
using Pathfinding.Nodes;
using Dravirel.Relics;
using Dravirel.UI;
using Dravirel.Helpers;

[System.Serializable]
public class TalentState
{
    public int id;

    public int level;
}
