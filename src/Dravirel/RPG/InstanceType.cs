namespace Dravirel.RPG
{
    /// <summary>
    /// Older name for the HurtBoxType an IHurtBox reports.
    /// </summary>
    public static class InstanceType
    {
        public const HurtBoxType Enemy = HurtBoxType.Enemy;
    }
}
