/*
 * Declares an action signature with no parameters and no result for the utility AI namespace.
 */
namespace Dravirel.UtilityAI
{
    public delegate void UtilityAction();
}
