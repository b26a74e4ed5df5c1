/*
 * Abstract MonoBehaviour base that exposes public status flags and a protected direction. It
 * leaves movement, combat reactions and targeting to subclasses through abstract methods such as
 * Hit, which takes a direction and an intensity.
 */
using UnityEngine;
namespace Noyah.AI.V2
{
    public abstract class Creature : MonoBehaviour
    {
        public bool isMoving;
        public bool isAttacking;
        public bool isBlocking;
        public bool isDodging;
        public bool isFleeing;
        public bool hited;
        public bool isAgroing;
        public bool facingRight;
        public bool isKnockingBack;
        public bool isDying;

        protected int direction;

        public abstract void Move();
        public abstract void Attack();
        public abstract void Block();
        public abstract void Dodge();
        public abstract void Flee();

        public abstract void Hit(BehaviourUtils.Direction direction, int itensity);
        public abstract void Agro(GameObject character);
    }
}
