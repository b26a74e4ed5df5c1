/*
 * Declares timed effects that raise or lower one AttributeType, flags that report whether each
 * effect is active, and calls that clear them.
 */
namespace Dravirel.RPG
{
    public interface IStatStatus
    {
        bool IsFortifing { get; }
        bool IsWeaking { get; }

        void Evaluate();
        void Fortify(float value, float time, AttributeType kind);
        void Weak(float value, float time, AttributeType kind);
        void RemoveFortify();
        void RemoveWeak();
    }
}
