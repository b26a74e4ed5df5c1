/*
 * Declares objects that can be used and later removed.
 */
namespace Dravirel.RPG
{
    public interface IUsable
    {
        void Use();
        void Remove();
    }
}
