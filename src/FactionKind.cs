/// <summary>
/// The factions that hold buildings in the biomes.
/// </summary>
public enum FactionKind
{
    Orcs,
    Nomads,
    Tikis,
    IceTrolls,
    Locust
}
