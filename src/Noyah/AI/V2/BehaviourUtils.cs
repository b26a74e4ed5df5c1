/*
 * Shared enums whose values match the -1, 0 and 1 used as movement signs, plus an enemy-type enum.
 */
namespace Noyah.AI.V2
{
    public class BehaviourUtils
    {
        public enum Direction
        {
            Left = -1,
            None = 0,
            Right = 1
        }
        public enum VDirection
        {
            Up = 1,
            None = 0,
            Down = -1
        }
        public enum EnemyType
        {
            Melee = 0,
            Fly = 1
        }
    }
}
