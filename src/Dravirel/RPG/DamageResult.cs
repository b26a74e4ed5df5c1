namespace Dravirel.RPG
{
    /// <summary>
    /// Data holder for a hit's outcome.
    /// </summary>
    public class DamageResult
    {
        public bool isCritical;
        public float damage;
        public bool canApplyDamage;
    }
}
