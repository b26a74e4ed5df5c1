/*
 * Implements a charge-and-release shot for the authoritative character. While Attack is held,
 * HandleHold turns the time held into one of three phases and switches charge effects and looping
 * sounds to match. On release it plays the lance combo's attack and asks the server to spawn a
 * projectile whose count is the phase plus one, unless the cooldown is running or the character is
 * on a wall. The server checks the request against the configured lists and relays it to every
 * client. There BuildArrow picks the prefab, sound, damage, knockback and impact from that count
 * and the weapon element, then launches it. While casting, paralyzed, stunned or on a ladder, a
 * release only drops the hold.
 */
using System.Collections.Generic;
using DG.Tweening;
using Dravirel.Helpers;
using Dravirel.RPG;
using com.ootii.Messages;
using Rewired;
using QFSW.QC;
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using Mirror;
using Dravirel.MONNetwork.Core;
using UnityEngine;

namespace Dravirel.MONRPG.Combat {
    using Character = MoreMountains.CorgiEngine.Character;
    using Time = UnityEngine.Time;
    public class CharacterHold : NetworkBehaviour
    {
        /// <summary>
        /// hold1 and hold2 are indexed by element and give the prefab for count-2 and count-3
        /// shots; impacts uses the same element index for those shots and its first entry for
        /// single shots.
        /// </summary>
        public List<GameObject> hold1 = new List<GameObject>();
        public List<GameObject> hold2 = new List<GameObject>();
        public List<GameObject> impacts = new List<GameObject>();
        public float damage = 120f;
        public float bulletSpeed = 1200f;
        public List<AudioClip> shootSounds = new List<AudioClip>();
        public float knockBackForce = 10f;
        /// <summary>
        /// Indexed by projectileCount minus one, so entry 0 is the uncharged shot and entry 2 the
        /// fully charged one.
        /// </summary>
        public List<ArrowData> arrowData = new List<ArrowData>();
        public enum CurrentHoldPhase { Attack1, Attack2, Attack3 }
        
        public Transform arrowPoint;
        public Transform crouchPoint;
        public string actionButton;


        public PXTimer _shootCooldown = new PXTimer();
        /// <summary>
        /// Base cooldown before attack speed: skillCooldown = 0.3 − attackSpeed / 700, so attack
        /// speed 70 gives 0.2 s.
        /// </summary>
        private float intervalBetweenAttacks = 0.3f; 
        
        private Player _input;
        private NoyahID _noyahID;
        private CharacterTimerManager _timerManager;
        public GameObject hold1Fx;
        public GameObject hold2Fx;

        public bool holding;
        public float timeStartHolding;
        public float currentTime;

        public CurrentHoldPhase holdPhase;
        
        public LayerMask targets;
        public GameObject arrow;
        public AudioSource source;
        public AudioSource holdStartSource;
        public AudioSource holdSource;
        public AudioClip startHold;
        public AudioClip holdLooping;
        
        private CharacterLanceCombo _lanceCombo;

        void Start() {
            _input = ReInput.players.GetPlayer(0);
            _lanceCombo = GetComponent<CharacterLanceCombo>();
        }

        /// <summary>
        /// Called on every client by RpcBuildArrow. For example, count 3 with element index 1 uses
        /// hold2[1], shootSounds[2], arrowData[2] and impacts[1].
        /// </summary>
        public void BuildArrow(bool isCaster, int projectileCount, Elements element, int direction, bool crouchAttack) {
            GameObject usedArrow;
            switch (projectileCount) {
                case 1:
                    usedArrow = arrow;
                    break;
                case 2:
                    usedArrow = hold1[(int)element];
                    break;
                case 3:
                    usedArrow = hold2[(int)element];
                    break;
                default:
                    usedArrow = arrow;
                    break;
            }
            source.PlayOneShot(shootSounds[projectileCount - 1]);
                
            var thrownArrow = Instantiate(usedArrow, crouchAttack ? crouchPoint.transform.position : arrowPoint.transform.position, Quaternion.identity);
            var hitbox = thrownArrow.AddComponent<Hitbox>();
            
            // Only the single shot skips the elemental bonus and deals Magical damage; counts 2
            // and 3 are Physical, and only count 3 gets knockback from arrowData.
            if (projectileCount < 2) {
                hitbox.dontUseElementalBonus = true;
            }

            hitbox.computeHitOnOtherClientsForFX = true;
            hitbox.damage = new DamageSource {
                damage = arrowData[projectileCount - 1].damage,
                intent = DamageIntent.Damage,
                percentaceOfTargetHealth = 0f,
                statusPercentage = arrowData[projectileCount - 1].statusPercentage,
                type = projectileCount > 1 ? DamageType.Physical : DamageType.Magical
            };

            hitbox.targets = targets;

            if (projectileCount > 2) {
                hitbox.applyKnockback = true;
                hitbox.knockBackForce = arrowData[projectileCount - 1].knockBackForce;
            }
            
            Bullet bullet = thrownArrow.AddComponent<Bullet>();
            bullet.Init();

            bullet.skillName = "LanceCombo" + projectileCount + Time.time + " " + PXDice.Range(0, 300000).ToString();
            bullet.speed = bulletSpeed;
            if (projectileCount >= 2) {
                bullet.projectileHit = impacts[(int) element];
            } else {
                bullet.projectileHit = impacts[0];
            }
            bullet.usePool = false;
            bullet.Launch(direction, isCaster);
        }

        [Command]
        public void CmdBuildArrow(bool isCaster, int projectileCount, Elements element, int direction, bool crouchAttack) {
            // Rejected requests are dropped on the server, so no client spawns anything for them.
            if (!IsValidArrowRequest(projectileCount, element)) {
                return;
            }
            RpcBuildArrow(isCaster, projectileCount, element, direction, crouchAttack);
        }

        private bool IsValidArrowRequest(int projectileCount, Elements element) {
            // The count must be 1–3 and have entries in both shootSounds and arrowData; with only
            // two arrowData entries, for example, a count-3 request fails here.
            if (projectileCount < 1 || projectileCount > 3 || projectileCount > shootSounds.Count || projectileCount > arrowData.Count) {
                return false;
            }
            // A single shot needs only impacts[0]; charged shots need the element index inside
            // both the matching hold list and impacts, so count 2 with element index 3 fails when
            // hold1 has three entries.
            if (projectileCount < 2) {
                return impacts.Count > 0;
            }
            int index = (int) element;
            var holdList = projectileCount == 2 ? hold1 : hold2;
            return index >= 0 && index < holdList.Count && index < impacts.Count;
        }

        [ClientRpc]
        public void RpcBuildArrow(bool isCaster, int projectileCount, Elements element, int direction, bool crouchAttack) {
            // The caller's isCaster is not forwarded; each client passes its own hasAuthority, so
            // only the owner's copy launches as caster.
            BuildArrow(hasAuthority, projectileCount, element, direction, crouchAttack);
        }

        public void HandleHold() {
            currentTime = Time.time;
            // Saved before the timer section changes holdPhase, so the step from Attack1 to
            // Attack2 can trigger the start sound.
            var previousHoldPhase = holdPhase;

            var player = Character.Instance;

            // Player interactions      ----//
            if (!player.casting && !Swift.Instance.Paralyzed && !player.stunned && player.MovementState.CurrentState != CharacterStates.MovementStates.LadderClimbing)
            {
                // Release
                if ((_input.GetButtonUp("Attack")) && holding && !_shootCooldown.Waiting)
                {
                    bool wasCrouching = true;
                    _shootCooldown.ClearTimer();

                    float skillCooldown = intervalBetweenAttacks - Stats.Instance.attackSpeed.Current / 700f;
                    // The cooldown starts on every accepted release, even when a wall state stops
                    // the arrow from being sent.
                    _shootCooldown.StartTimer(skillCooldown);
                    
                    // wasCrouching makes the shot start at crouchPoint.
                    if (player.MovementState.CurrentState != CharacterStates.MovementStates.Crouching) {
                        wasCrouching = false;
                        if (player.MovementState.CurrentState != CharacterStates.MovementStates.WallClinging &&
                            player.MovementState.CurrentState != CharacterStates.MovementStates.WallJumping) {
                            _lanceCombo.EnterAttackState();
                        }
                    }

                    if (player.MovementState.CurrentState != CharacterStates.MovementStates.WallClinging &&
                        player.MovementState.CurrentState != CharacterStates.MovementStates.WallJumping) {
                        _lanceCombo.PlayAttackAnimation();
                    }

                    holding = false;

                    if (player.MovementState.CurrentState != CharacterStates.MovementStates.WallClinging &&
                        player.MovementState.CurrentState != CharacterStates.MovementStates.WallJumping) {
                        CmdBuildArrow(true, (int) holdPhase + 1, Stats.Instance.weaponElement,
                            Character.Instance.IsFacingRight ? 1 : -1, wasCrouching);
                    }


                    try {
                        // Any exception from SendMessage is discarded, so the rest of HandleHold
                        // still runs this frame.
                        MessageDispatcher.SendMessage("StopGather", 0f);
                    }
                    catch (System.Exception) { }
                }

                // Preparing
                if ((_input.GetButtonDown("Attack")) && !holding) {
                    holding = true;

                    timeStartHolding = Time.time;
                }
            }
            else {
                // While blocked, a release just ends the hold, with no shot, cooldown or
                // StopGather message.
                if((_input.GetButtonUp("Attack")) && holding) {
                    holding = false;
                }
            }
            // Also ends a hold whose release the first branch skipped, such as a release while the
            // cooldown is still running, so that press ends without a shot.
            if(!_input.GetButton("Attack") && holding) {
                holding = false;
            }

            // Timer   --- //
            if (holding) {
                // Thresholds are measured from timeStartHolding: under 0.35 s is Attack1, from
                // 0.35 s Attack2, from 1.45 s Attack3; a 1.0 s hold reads Attack2.
                if (currentTime >= timeStartHolding + 1.45f) {
                    holdPhase = CurrentHoldPhase.Attack3;
                } else if (currentTime >= timeStartHolding + 0.35f) {
                    holdPhase = CurrentHoldPhase.Attack2;
                } else {
                    holdPhase = CurrentHoldPhase.Attack1;
                }
            } else {
                holdPhase = CurrentHoldPhase.Attack1;
            }

            // Visuals and sound ---- //
            if (holding) {
                // hold1Fx shows only in Attack2 and hold2Fx only in Attack3, never both at once.
                if (holdPhase == CurrentHoldPhase.Attack2) {
                    hold1Fx.SetActive(true);
                    hold2Fx.SetActive(false);
                } else if (holdPhase == CurrentHoldPhase.Attack3) {
                    hold2Fx.SetActive(true);
                    hold1Fx.SetActive(false);
                } else {
                    hold1Fx.SetActive(false);
                    hold2Fx.SetActive(false);
                }
            } else {
                hold1Fx.SetActive(false);
                hold2Fx.SetActive(false);
            }

            // The start sound fires once, on the frame the phase steps from Attack1 to Attack2.
            if (previousHoldPhase == CurrentHoldPhase.Attack1 && holdPhase == CurrentHoldPhase.Attack2) {
                holdStartSource.Play();
            }

            if (holdPhase == CurrentHoldPhase.Attack3) {
                // The isPlaying check keeps the loop from restarting every frame in Attack3.
                if (!holdSource.isPlaying) {
                    holdSource.Play();
                }
            }
            else {
                holdSource.Stop();
            }

            // Ending a hold stops both sounds, including a start sound still playing.
            if (!holding) {
                holdStartSource.Stop();
                holdSource.Stop();
                
            }
        }

        void Update() {
            // Only the authoritative instance reads input; other copies receive the shot through
            // RpcBuildArrow.
            if (!hasAuthority) {
                return;
            }
            HandleHold();
        }
    }

    #region For Editor Use Only
    /// <summary>
    /// Tuning for each projectile count, read by BuildArrow at index projectileCount − 1.
    /// </summary>
    [System.Serializable]
    public class ArrowData
    {
        public float damage = 20f;
        public float statusPercentage = 50f;
        public float knockBackForce = 10f;
    }
    #endregion
}
