namespace Dravirel.RPG
{
    /// <summary>
    /// Who owns a hurtbox: damagers that hurt only mobs or only allies filter on it.
    /// </summary>
    public enum HurtBoxType
    {
        Player,
        NPC,
        Enemy
    }
}
