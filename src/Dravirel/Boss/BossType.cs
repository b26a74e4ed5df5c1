namespace Dravirel.Boss
{
    /// <summary>
    /// Which biome boss a boss point or a fight is for; None when no fight runs. Sent over the
    /// network as an int.
    /// </summary>
    public enum BossType
    {
        None,
        ForestBoss,
        IceBoss,
        JungleBoss,
        HellBoss
    }
}
