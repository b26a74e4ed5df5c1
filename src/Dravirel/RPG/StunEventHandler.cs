/*
 * Declares a notification signature with no arguments and no return value.
 */
namespace Dravirel.RPG
{
    public delegate void StunEventHandler();
}
