namespace Dravirel.DefinitiveCombat.UI
{
    /// <summary>
    /// Which health bar prefab a unit shows: the allies' or the common one.
    /// </summary>
    public enum HPBarTypes
    {
        HPAlly,
        HPCommon
    }
}
