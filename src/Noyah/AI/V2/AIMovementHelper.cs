/*
 * Picks random horizontal and vertical movement directions on a timer for AI creatures, and
 * mirrors a creature's sprite to match its velocity. Each axis keeps its own last choice and start
 * time. DefineDirection or DefineVDirection rolls a new direction only once the given interval has
 * passed since that time; otherwise it returns 2, meaning keep the current direction. The reset
 * methods restart an axis's interval so that a direction set elsewhere is not overwritten by the
 * next roll.
 */
using UnityEngine;

namespace Noyah.AI.V2
{
    public class AIMovementHelper
    {
        BehaviourUtils.Direction direction;
        float newDirectionStartTime;

        BehaviourUtils.VDirection vDirection;
        float newVDirectionStartTime;

        /// <summary>
        /// Flips only when the horizontal velocity points against the current facing; zero velocity
        /// leaves the facing unchanged.
        /// </summary>
        public void TurnEntity(GameObject entity, ref bool facingRight, Rigidbody2D rb)
        {
            if (rb.velocity.x > 0 && !facingRight)
                Flip(entity, ref facingRight);

            else if (rb.velocity.x < 0 & facingRight)
                Flip(entity, ref facingRight);
        }

        /// <summary>
        /// Toggles the caller's facing flag and negates scale x together, so the two stay in step.
        /// </summary>
        void Flip(GameObject entity, ref bool facingRight)
        {
            facingRight = !facingRight;
            Vector3 scale = entity.transform.localScale;
            scale.x *= -1;
            entity.transform.localScale = scale;
        }

        // ------------ For entities that moves randomly horizontally -------------

        void SetRandomDirection(int walkLeftPriority, int walkRightPriority)
        {
            // Random.Range with int bounds excludes the maximum, so the roll is 0 to 99. With
            // priorities 40 and 50, rolls 0–39 give Left, 51–99 give Right and 40–50 give None.
            int randomNumber = Random.Range(0, 100);

            if(randomNumber < walkLeftPriority)
            {
                direction = BehaviourUtils.Direction.Left;
            }

            else if (randomNumber > walkRightPriority)
            {
                direction = BehaviourUtils.Direction.Right;
            }

            else
                direction = BehaviourUtils.Direction.None;

            newDirectionStartTime = Time.time;


        }
        public void resetSetDirectionTime()
        {
            newDirectionStartTime = Time.time;
        }
        /// <summary>
        /// Returns -1, 0 or 1 when a new direction was rolled, or 2 when the interval has not
        /// elapsed; callers keep their direction on 2. Rolling also restarts the interval.
        /// </summary>
        public int DefineDirection(float timeToSetNewDirection, int walkLeftPriority, int walkRightPriority)
        {
            if (Time.time - newDirectionStartTime >= timeToSetNewDirection)
            {
                SetRandomDirection(walkLeftPriority, walkRightPriority);

                switch (direction)
                {
                    case (BehaviourUtils.Direction.Left):
                        return -1;
                    case (BehaviourUtils.Direction.Right):
                        return 1;
                    case (BehaviourUtils.Direction.None):
                        return 0;
                    default:
                        return 0;
                }
            }

            return 2;
        }



        // ------------ For entities that moves randomly vertically -------------
        public void resetSetVDirectionTime()
        {
            newVDirectionStartTime = Time.time;
        }
        /// <summary>
        /// Down is tested first, against downPriority. With topPriority 20 and downPriority 80,
        /// rolls 0–79 give Down and 80–99 give Up.
        /// </summary>
        void SetRandomVDirection(int topPriority, int downPriority)
        {
            int randomNumber = Random.Range(0, 100);

            if (randomNumber < downPriority)
            {
                vDirection = BehaviourUtils.VDirection.Down;
            }

            else if (randomNumber > topPriority)
            {
                vDirection = BehaviourUtils.VDirection.Up;
            }

            else
                vDirection = BehaviourUtils.VDirection.None;

            newVDirectionStartTime = Time.time;
        }

        /// <summary>
        /// Same contract as DefineDirection for the vertical axis: Down maps to -1, Up to 1, and 2
        /// means no new roll yet.
        /// </summary>
        public int DefineVDirection(float timeToSetNewDirection, int topPriority, int downPriority)
        {
            if (Time.time - newVDirectionStartTime >= timeToSetNewDirection)
            {
                SetRandomVDirection(topPriority, downPriority);

                switch (vDirection)
                {
                    case (BehaviourUtils.VDirection.Down):
                        return -1;
                    case (BehaviourUtils.VDirection.Up):
                        return 1;
                    case (BehaviourUtils.VDirection.None):
                        return 0;
                    default:
                        return 0;
                }
            }

            return 2;
        }
    }
}
