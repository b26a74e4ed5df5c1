namespace Dravirel.RPG
{
    /// <summary>
    /// A hazard (a trap, a liquid) that hurts the player's hurtbox when it touches it.
    /// </summary>
    public interface IHurt
    {
        void Hurt();
    }
}
