/// <summary>
/// Codes of the tester tool's packets that ToolManager reads as the first int of each message, in the
/// order its switch handles them.
/// </summary>
public enum ToolPackets
{
    SpawnSlime,
    Remove100HP,
    FullMana,
    SpawnOrcHorde,
    LevelUp,
    Night,
    AddItem,
    Day,
    Character,
    SpawnAny
}
