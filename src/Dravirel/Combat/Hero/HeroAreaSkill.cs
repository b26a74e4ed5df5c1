/*
 * Runs a timed area skill on a button press: Update starts SkillRoutine, which raises the skill
 * flags on the hero's HeroCombat and sets the animator bool named animationName. The routine fires
 * OnSkill after castDelay and clears everything after castTime more. LateUpdate keeps the "Attack"
 * animator bool off while any skill is active, so melee attacks do not show through the cast.
 * casting blocks a second cast until the routine ends.
 */
using Dravirel.Combat.Hero;
using Dravirel.DefinitiveCombat;
using Rewired;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.Combat.Hero
{
    using Time = UnityEngine.Time;
    [Serializable]
    public class OnSkillEvent : UnityEvent<float, bool>
    {

    }
    public class HeroAreaSkill : MonoBehaviour
    {
        [SerializeField]
        HeroControllerManager _manager;
        [SerializeField]
        HeroCombat _combatController;
        [SerializeField]
        Animator _animator;

        public string actionButton = "Skill1";
        public bool casting;
        public float castTime = 1.0f;
        public float castDelay = 0.5f;
        public string animationName;

        public OnSkillEvent OnSkill;

        private Player _input;

        void Start()
        {
            if (_combatController == null)
                _combatController = GetComponent<HeroCombat>();

            if (_animator == null)
                _animator = GetComponent<Animator>();

            if (_manager == null)
                _manager = GetComponent<HeroControllerManager>();


            // Input is read from Rewired player 0.
            _input = ReInput.players.GetPlayer(0);
        }

        void Update()
        {
            if (_input.GetButtonDown(actionButton) && !casting)
            {
                // The coroutine is started by name, so renaming SkillRoutine breaks this call.
                StartCoroutine("SkillRoutine");
            }
        }

        private void LateUpdate()
        {
            // LateUpdate runs after every Update in the frame, so this overrides a melee Update
            // that set "Attack" true in the same frame.
            if (casting)
                _animator.SetBool("Attack", false);

            if (_combatController.castingSkills || _combatController.skilling)
                _animator.SetBool("Attack", false);
        }

        IEnumerator SkillRoutine()
        {
            casting = true;
            _combatController.castingSkills = true;
            _combatController.isAttacking = true;

            _animator.SetBool(animationName, true);

            _combatController.CancelAttack();

            _combatController.skilling = true;

            // Realtime waits ignore Time.timeScale; with the defaults the skill fires 0.5 s after
            // the press and ends 1.5 s after it.
            yield return new WaitForSecondsRealtime(castDelay);

            _combatController.CancelAttack();

            // Listeners get 1400 and true when the hero faces left.
            OnSkill.Invoke(1400f, !_manager.facingRight);

            yield return new WaitForSecondsRealtime(castTime);

            _combatController.isAttacking = false;
            _combatController.castingSkills = false;

            _animator.SetBool(animationName, false);

            _combatController.skilling = false;

            casting = false;
        }
    }
}
