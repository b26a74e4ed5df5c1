// Stand-in for MoreMountains.CorgiEngine: the movement and condition states of a Character (with the game's attack states).
namespace MoreMountains.CorgiEngine
{
    public class CharacterStates
    {
        public enum CharacterConditions { Normal, ControlledMovement, Frozen, Paused, Dead, Stunned }

        public enum MovementStates
        {
            Null, Idle, Walking, Falling, Running, Crouching, Crawling, Dashing, Jetpacking, Jumping, DoubleJumping,
            WallClinging, WallJumping, LadderClimbing, Gliding, Gripping, LedgeHanging,
            Attacking, AirAttacking, DashAttacking, CrouchAttacking
        }
    }
}
