/*
 * Tracks a three-step input combo: up, then toward the facing side, then Attack. Each flag stays
 * true for 0.4 s after its last input, through a coroutine that is restarted on every press.
 * Pressed is true only while all three flags overlap. Awake sets the static Instance, and Start
 * fetches Rewired player 0, which Update needs. ClearCombo drops all flags and stops their timers.
 */
using MoreMountains.CorgiEngine;
using Rewired;
using System.Collections;
using UnityEngine;

namespace Dravirel.RPG
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class ProcCombo : MonoBehaviour
    {
        public static ProcCombo Instance;

        public bool facePressed;
        public bool upPressed;
        public bool attackPressed;

        /// <summary>
        /// True only in the window where all three 0.4 s flags are still set.
        /// </summary>
        public bool Pressed => facePressed && upPressed && attackPressed;

        [Header("Debug")]
        public bool pressedDebug;

        private Player _player;

        private void Awake()
        {
            Instance = this;            
        }

        private void Start()
        {
            _player = ReInput.players.GetPlayer(0);            
        }

        public void ClearCombo()
        {
            facePressed = false;
            upPressed = false;
            attackPressed = false;

            // Stopping by name works because each routine is started by its string name.
            StopCoroutine("UpRoutine");
            StopCoroutine("FaceRoutine");
            StopCoroutine("AttackRoutine");
        }

        private void Update()
        {
            // Any upward axis above 0.025 counts; holding up restarts UpRoutine each frame, so the
            // flag lasts while held and 0.4 s after release.
            if (_player.GetAxisRaw("Vertical") > 0.025f)
            {
                upPressed = true;
                StopCoroutine("UpRoutine");
                StartCoroutine("UpRoutine");
            }

            // The facing and attack steps are only checked while the up flag is set.
            if (Character.Instance != null && upPressed)
            {
                if (Character.Instance.IsFacingRight)
                {
                    // The horizontal sign must match the facing: right needs above 0.025, left
                    // needs below -0.025.
                    if (_player.GetAxisRaw("Horizontal") > 0.025f)
                    {
                        facePressed = true;
                        StopCoroutine("FaceRoutine");
                        StartCoroutine("FaceRoutine");
                    }
                }
                else
                {
                    if (_player.GetAxisRaw("Horizontal") < -0.025f)
                    {
                        facePressed = true;
                        StopCoroutine("FaceRoutine");
                        StartCoroutine("FaceRoutine");
                    }
                }

                // Attack counts only on its press frame and only while the facing flag is still
                // set.
                if (_player.GetButtonDown("Attack") && facePressed)
                {
                    attackPressed = true;
                    StopCoroutine("AttackRoutine");
                    StartCoroutine("AttackRoutine");
                    StartCoroutine("FaceRoutine");
                    StartCoroutine("FaceRoutine");
                }
            }

            // Mirrors Pressed into a serialized field for inspection.
            pressedDebug = Pressed;
        }

        IEnumerator FaceRoutine()
        {
            yield return new WaitForSeconds(0.4f);
            facePressed = false;
        }

        IEnumerator UpRoutine()
        {
            yield return new WaitForSeconds(0.4f);
            upPressed = false;
        }

        IEnumerator AttackRoutine()
        {
            yield return new WaitForSeconds(0.4f);
            attackPressed = false;
        }
    }
}
