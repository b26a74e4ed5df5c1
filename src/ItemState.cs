/*
 * Serializable item record; IsEmpty is true when id is null or empty, whatever amount or power
 * hold.
 */
using Pathfinding.Nodes;
using Dravirel.Relics;
using Dravirel.UI;
using Dravirel.Helpers;

[System.Serializable]
public class ItemState
{
    public string id;
    public int amount;
    public int power;

    public Dravirel.Item.Rarity rarity;

    public string prefixId;

    public string suffixId;

    public int mythic;

    public bool IsEmpty { get { return string.IsNullOrEmpty(id); } }



}
