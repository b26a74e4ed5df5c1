namespace Dravirel.DefinitiveCombat.Scriptable
{
    /// <summary>
    /// Kind of attack of a skill asset. It is kept on the asset, but no code reads a value of it
    /// yet (isMagic decides the attack stat).
    /// </summary>
    public enum AttackType
    {
    }
}
