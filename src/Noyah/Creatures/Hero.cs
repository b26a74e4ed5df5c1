namespace Noyah.Creatures
{
    /// <summary>
    /// A hero of the first combat system; HeroClass sets its attributes.
    /// </summary>
    public class Hero : Creature
    {
    }
}
