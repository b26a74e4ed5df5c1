/// <summary>
/// What a TALSAREL AI brain is doing; each brain state reports one of these as its Type.
/// </summary>
public enum TALSARELState
{
    Idling,
    Wandering,
    Chasing,
    Attacking,
    TakingDamage,
    Jumping,
    Escaping,
    Charging,
    Shielding,
    Boomeranging,
    Death
}
