namespace Dravirel.RPG
{
    /// <summary>
    /// How a proc launches its bullets: one shot, a ring, or a rain.
    /// </summary>
    public enum BulletType
    {
        Normal,
        Circle,
        Rain
    }
}
