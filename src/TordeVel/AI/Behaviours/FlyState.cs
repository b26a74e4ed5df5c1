namespace TordeVel.AI.Behaviours
{
    /// <summary>
    /// What a flying mob is doing; once Dying it ignores everything else.
    /// </summary>
    public enum FlyState
    {
        Wandering,
        Aggroing,
        Dying
    }
}
