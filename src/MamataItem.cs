using System;

/// <summary>
/// One entry of a Mamata item set: the item's ID with the rarity and power it is added with.
/// </summary>
[Serializable]
public class MamataItem
{
    public string id;
    public Dravirel.Item.Rarity rarity;
    public int power;
}
