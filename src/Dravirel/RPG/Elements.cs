namespace Dravirel.RPG
{
    /// <summary>
    /// Element of a hit, a resistance or an elemental damage bonus. Also an index: projectile and
    /// slash prefabs are listed in this order. Mirror sends it as an int.
    /// </summary>
    public enum Elements
    {
        Physic,
        Fire,
        Ice,
        Water,
        Earth,
        Air,
        Holy,
        Blood,
        Arcane,
        Corruption,
        Nature,
        None
    }
}
