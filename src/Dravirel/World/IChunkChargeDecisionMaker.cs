/*
 * Declares a single boolean CanDo decision that takes no inputs.
 */
namespace Dravirel.World
{
    public interface IChunkChargeDecisionMaker
    {
        bool CanDo();
    }
}
