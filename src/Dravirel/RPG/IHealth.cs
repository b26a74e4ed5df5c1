namespace Dravirel.RPG
{
    /// <summary>
    /// Health of a player, a mob or a building, as hurtboxes, bars and loot see it.
    /// </summary>
    public interface IHealth
    {
        event IHealthEventHandler OnAddHP;
        event IHealthEventHandler OnRemoveHP;
        event IHealthEventHandler OnHPChange;
        event IHealthEventHandler OnDeath;
        event IHealthSimpleEventHandler OnDamage;

        void AddHP(float value);
        void RemoveHP(float value, DamageType type, bool isCritical);
        /// <summary>
        /// Adds a shell, which takes damage before the health does.
        /// </summary>
        void AddSH(float value);
        void RemoveAllSH();
        float GetShell();
    }
}
