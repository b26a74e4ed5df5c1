/*
 * Turns the local player's input into gathering hits and relays them to the server. Only the
 * instance with authority becomes Instance, listens for StopGather and reads input; a press while
 * grounded, not jumping or crouching, not already gathering and outside the one-second lockout
 * either sends CmdSendHit for a networked Gatherable or hits a local chest. StartGather sets
 * isGathering, plays the CraftHit animation and stuns movement for cooldown times 1.2 seconds. The
 * server checks the hit, applies it, and RpcSendFx replays effects on the other clients.
 */
using com.ootii.Messages;
using Lean.Pool;
using Mirror;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.Economy;
using Dravirel.Helpers;
using Dravirel.Misc;
using Dravirel.RPG;
using Dravirel.UI.RPG;
using Rewired;
using System;
using System.Collections;
using UnityEngine;


namespace Dravirel.Economy
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class Gathering : NetworkBehaviour
    {
        public static Gathering Instance;

        Player _input;

        [SerializeField]
        public GatherCheck gatherCheck;


        [SerializeField]
        public float cooldown = 0.25f;

        [SerializeField]
        Animator _animator;
        public MMFeedbacks OnHitFeedback;

        public bool isGathering;
        /// <summary>
        /// Started for one second on each StopGather message; while it is waiting, Update refuses
        /// new gathers.
        /// </summary>
        PXTimer cantGatherTimer = new PXTimer();

        public bool IsOnGatherArea
        {
            get
            {
                return (gatherCheck.canGather && gatherCheck.IsTheResourceAlive);
            }
        }

        void Start()
        {
            if (hasAuthority)
            {
                // Every two seconds, hides the gather balloons when gatherCheck reports nothing in
                // range.
                InvokeRepeating(nameof(HandleBallon), 2f, 2f);
                Instance = this;
                MessageDispatcher.AddListener("StopGather", RHandler);
            }
            _input = ReInput.players.GetPlayer(0);
        }

        void OnDestroy()
        {
            MessageDispatcher.RemoveListener("StopGather", RHandler);
        }

        private void HandleBallon()
        {
            if (gatherCheck != null && GatheringBallonsManager.Instance != null)
            {
                if (!gatherCheck.canGather)
                {
                    GatheringBallonsManager.Instance.DisableGatherBallons();
                }
            }
        }

        void RHandler(IMessage rmessage)
        {
            // Clearing first restarts the lockout at a full second even if one was already
            // running.
            cantGatherTimer.ClearTimer();
            cantGatherTimer.StartTimer(1f);

            if (isGathering)
            {
                StopGatherNow();
            }
        }

        void Update()
        {
            if (!hasAuthority) return;

            if (isGathering)
            {
                // While a swing is in progress, horizontal input and force are zeroed every frame
                // so the character stays in place.
                if (CharacterHorizontalMovement.Instance != null)
                {
                    CharacterHorizontalMovement.Instance.SetHorizontalMove(0);
                    CorgiController.Instance.SetHorizontalForce(0);
                }
                _animator.speed = 1;
            }

            if (Character.Instance != null)
            {
                // Being airborne, jumping or crouching ends the frame before input is read, so
                // gathering only starts while standing.
                if (
                (!CorgiController.Instance.State.IsGrounded) ||
                Character.Instance.MovementState.CurrentState == CharacterStates.MovementStates.Jumping ||
                Character.Instance.MovementState.CurrentState == CharacterStates.MovementStates.Crouching
                )
                {
                    return;
                }
            }
            

            if (_input.GetButton("Interaction") && (!isGathering) && (!cantGatherTimer.Waiting) &&
                gatherCheck.canGather && gatherCheck.IsTheResourceAlive)
            {
                if (gatherCheck.identity != null)
                {
                    StartCoroutine(ShowPopup(Stats.Instance.gatheringPower.Current, gatherCheck.identity.transform.position));
                    // The client only asks; hp changes happen in CmdSendHit on the server.
                    CmdSendHit(gatherCheck.identity, Stats.Instance.gatheringPower.Current);
                    StartGather();

                    OnHitFeedback.PlayFeedbacks();
                }
                else
                {
                    // With no network identity the target is treated as a local chest and hit
                    // directly, with no command.
                    if (gatherCheck.chest != null)
                    {
                        ChestGather();
                    }
                }

            }
        }

        void StartGather()
        {
            isGathering = true;
            _animator.SetBool("CraftHit", true);
            // The animation flag clears after cooldown, but isGathering stays true until
            // SetIsGather ends at cooldown times 1.2: with the default 0.25, that is 0.25 and 0.3
            // seconds.
            Invoke(nameof(EndGather), cooldown);
            // Restarting by name keeps a single stun window; StopCoroutine with a string only
            // matches coroutines started with a string, as here.
            StopCoroutine(nameof(SetIsGather));
            StartCoroutine(nameof(SetIsGather));
        }

        IEnumerator SetIsGather()
        {
            CorgiController.Instance.SetHorizontalForce(0);
            // AddStun here is paired with RemoveStun at the end or in StopGatherNow.
            MessageDispatcher.SendMessage("AddStun", 0f);
            yield return new WaitForSeconds(cooldown * 1.2f);
            isGathering = false;
            MessageDispatcher.SendMessage("RemoveStun", 0f);
            CorgiController.Instance.SetHorizontalForce(0);
        }

        public void StopGatherNow()
        {
            CorgiController.Instance.SetHorizontalForce(0);
            isGathering = false;
            MessageDispatcher.SendMessage("RemoveStun", 0f);
            CorgiController.Instance.SetHorizontalForce(0);
            // Cancelling the pending EndGather and calling it now clears CraftHit at once instead
            // of after cooldown.
            CancelInvoke(nameof(EndGather));
            EndGather();
        }

        void EndGather()
        {
            _animator.SetBool("CraftHit", false);
        }

        [Command]
        void CmdSendHit(NetworkIdentity identity, float hit)
        {
            // Rejects a missing target and hit values that are NaN, infinite or negative before
            // any state changes.
            if (identity == null || float.IsNaN(hit) || float.IsInfinity(hit) || hit < 0f)
                return;

            var gatherable = identity.GetComponent<Gatherable>();
            // A missing component or an already dead node drops the hit, so a late command cannot
            // start the death flow again.
            if (gatherable == null || gatherable.dead)
                return;

            gatherable.TakeHit(hit);
            RpcSendFx(identity, hit);
        }

        void ChestGather()
        {
            gatherCheck.chest.TakeHit(100f);
            gatherCheck.chest.PlayFXs(100);
        }

        [ClientRpc]
        void RpcSendFx(NetworkIdentity identity, float hit )
        {
            // The owning client already played its feedback in Update, so only the other clients
            // run PlayFXs.
            if (hasAuthority) return;
            try
            {
                // Any failure, such as no Gatherable on this client's copy of the object, is
                // caught and logged.
                identity.GetComponent<Gatherable>().PlayFXs(hit);
            }
            catch (Exception)
            {
                Debug.Log("Algum gather ta bugado ae!");
            }
        }

        public IEnumerator ShowPopup(float value, Vector3 pos)
        {
            yield return new WaitForSeconds(0.25f);
            // Pooled popup, shown one unit above the target after the same 0.25 seconds that delay
            // the hit.
            var popup = LeanPool.Spawn(CombatUIConfig.Instance.physicalDamagePopup, CombatUIConfig.Instance.IngameCanvas);
            popup.transform.position = new Vector3(pos.x, pos.y + 1, pos.z);
            popup.GetComponent<DamagePopup>().Initialize(value);
        }
    }
}
