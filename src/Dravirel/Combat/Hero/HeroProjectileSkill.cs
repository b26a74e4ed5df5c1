/*
 * Runs the same cast flow as HeroAreaSkill, but finds its HeroControllerManager, HeroCombat and
 * Animator with GetComponent in Start instead of serialized fields. A press of actionButton while
 * not casting starts SkillRoutine, which raises the combat flags, fires OnSkill after castDelay,
 * and clears the flags and animation after castTime more. LateUpdate holds the "Attack" animator
 * bool off during the cast.
 */
using Dravirel.Combat.Hero;
using Dravirel.DefinitiveCombat;
using Rewired;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.Combat.Hero
{
    public class HeroProjectileSkill : MonoBehaviour
    {
        public bool casting;
        public float castTime = 1.0f;
        public float castDelay = 0.5f;
        public string actionButton;
        public string animationName;

        HeroControllerManager _manager;
        HeroCombat _combatController;
        Animator _animator;
        public OnSkillEvent OnSkill;
        Player _player;

        void Start()
        {
            _manager = GetComponent<HeroControllerManager>();
            _combatController = GetComponent<HeroCombat>();
            _animator = GetComponent<Animator>();

            _player = ReInput.players.GetPlayer(0);
        }

        void Update()
        {
            if (_player.GetButtonDown(actionButton) && !casting)
            {
                StartCoroutine("SkillRoutine");
            }
        }

        void LateUpdate()
        {
            // Runs after Update, so it overrides an "Attack" bool set by the melee loop in the
            // same frame.
            if (casting)
                _animator.SetBool("Attack", false);

            if( _combatController.castingSkills || _combatController.skilling)
                _animator.SetBool("Attack", false);
        }

        /// <summary>
        /// casting stays true from the press to the end, about castDelay + castTime of real time,
        /// which is 1.5 s with the defaults.
        /// </summary>
        IEnumerator SkillRoutine()
        {
            casting = true;
            _combatController.castingSkills = true;
            _combatController.isAttacking = true;

            _animator.SetBool(animationName, true);

            _combatController.CancelAttack();

            _combatController.skilling = true;

            yield return new WaitForSecondsRealtime(castDelay);

            _combatController.CancelAttack();

            _combatController.skilling = true;

            // The second argument is true when the hero faces left.
            OnSkill.Invoke(1400f, !_manager.facingRight);

            yield return new WaitForSecondsRealtime(castTime);

            _combatController.isAttacking = false;
            _combatController.castingSkills = false;
            _combatController.skilling = false;

            _combatController.isAttacking = false;
            _combatController.castingSkills = false;

            _animator.SetBool(animationName, false);

            casting = false;
        }
    }
}
