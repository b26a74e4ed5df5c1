/*
 * Declares a callback that takes one ITarget and returns nothing.
 */
using Dravirel.RPG;


namespace Dravirel.RPG.Calculators
{
    public delegate void BurningSoulsCallback(ITarget target);
}
