/*
 * Callback shape that hands a handler a TALSARELState along with an AIBrain.
 */
namespace Dravirel.TALSAREL
{
    public delegate void AIBrainEventHandler(TALSARELState state, AIBrain brain);
}
