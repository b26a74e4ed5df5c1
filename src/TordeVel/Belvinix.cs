/*
 * Each read of Move builds a new Move instance, and assignments to it are ignored.
 */
using TordeVel.Movement;

namespace TordeVel
{
    
    public static class Belvinix
    {

        public static Move Move { get => new Move(); set { } }


    }
}
