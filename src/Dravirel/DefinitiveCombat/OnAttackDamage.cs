namespace Dravirel.DefinitiveCombat
{
    /// <summary>
    /// Raised by a hitter with each attack it lands; its NetworkDamager applies the damage.
    /// </summary>
    public delegate void OnAttackDamage(Attack attack);
}
