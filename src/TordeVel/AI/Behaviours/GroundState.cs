namespace TordeVel.AI.Behaviours
{
    /// <summary>
    /// What a ground melee mob is doing; once Dying it ignores everything else.
    /// </summary>
    public enum GroundState
    {
        Wandering,
        Aggroing,
        Attacking,
        Dying
    }
}
