/*
 * A serializable Menu variant that adds no members of its own.
 */
namespace Dravirel.UI.Navigation
{
    [System.Serializable]
    public class RandomMenu : Menu
    {
        public RandomMenu() {}
    }
}
