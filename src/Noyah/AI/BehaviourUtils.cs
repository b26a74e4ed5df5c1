/*
 * Shared enums; the Direction values are the signs -1, 0 and 1 of horizontal motion.
 */
namespace Noyah.AI
{
    public class BehaviourUtils
    {
        public enum EnemyType
        {
            Melee,
            Fly,
        }

        public enum Direction
        {
            Left = -1,
            None = 0,
            Right = 1,
        }
    }
}
