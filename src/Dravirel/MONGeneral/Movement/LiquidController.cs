/*
 * For the owning player, this handles entering and leaving liquid as reported by LiquidDetector
 * events. While in liquid it applies a -10% move-speed modifier and drains air unless certain
 * accessories are worn, and when air runs out it deals periodic choking damage. Air is sent to the
 * UI every 0.1 s while in liquid. Enter and exit events are sent locally with the player's NoyahID
 * and relayed through a Command and ClientRpc, so other clients raise their own "OnOther"
 * messages.
 */
using System;
using System.Linq;
using com.ootii.Messages;
using Mirror;
using Dravirel.Buff;
using Dravirel.Helpers;
using Dravirel.Inventory;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Rewired;
using UnityEngine;

namespace Dravirel.MONGeneral.Movement
{ 
    public class LiquidController : NetworkBehaviour, IHurt
    {
        public static LiquidController Instance;
        /// <summary>
        /// Percent of maximum health per choke hit: 5 with a Max of 200 removes 10.
        /// </summary>
        public float chokeDamagePercentage = 5;
        /// <summary>
        /// Drain per second, since it is scaled by deltaTime. With the defaults, going from 100 to
        /// below 1 takes 99/0.001 = 99000 s.
        /// </summary>
        public float airLoseRatio = 0.001f;
        public float maxAir = 100f;

        public float defaultAir;
        public float currentAir;
        private PXTimer damageTimer;
        private PXInterval airBroadcastInterval;
        public Transform airUIPivot;
        public LiquidDetector detector;

        public bool inWater;
        
        private NoyahID _noyahId;

        /// <summary>
        /// Air as a percentage from 0 to 100; 25 of 100 gives 25.
        /// </summary>
        public float Normalized { get => ( currentAir / maxAir) * 100f; }

        
        /// <summary>
        /// The timers, subscriptions and Instance exist only on the owner, which is why Update
        /// returns early elsewhere. _noyahId is fetched on every instance because the ClientRpc
        /// uses it on non-owners.
        /// </summary>
        void Start()
        {
            if (hasAuthority)
            {
                LiquidController.Instance = this;
                defaultAir = maxAir;
                detector.OnEnterLiquid += EnterLiquid;
                detector.OnLiquidExit += ExitLiquid;
                MessageDispatcher.SendMessage(gameObject, "AirUIStartFollowing", airUIPivot, 0);
                currentAir = maxAir;

                airBroadcastInterval = new PXInterval(.1f);
                airBroadcastInterval.OnInterval += BroadcastAirInfo;
                airBroadcastInterval.StartInterval();
                
                damageTimer = new PXTimer();

            }

            _noyahId = GetComponent<NoyahID>();
        }

        void BroadcastAirInfo()
        {
            if(!inWater)
                return;
            MessageDispatcher.SendMessage(gameObject, "AirUIValue", Normalized, 0);

        }

        void EnterLiquid(string tag)
        {
            if (!hasAuthority)
                return;
            
            // Matches a feedback entry whose name equals the liquid tag; either way the same
            // modifier is added.
            var tempFeedbackConfig = LiquidFeedbackPlayer.Instance.feedbacks.FirstOrDefault(t => t.name.Equals(tag));
            
            // Checking HasModifier keeps repeated entries from stacking the -10%.
            if (!RPG.Stats.Instance.moveSpeed.HasModifier("Water"))
            {
                if (tempFeedbackConfig != null)
                {
                    RPG.Stats.Instance.moveSpeed.AddModifier(new RPG.AttributeModifier(-10, "Water", RPG.AttributeType.Percentage));
                }
                else
                {
                    RPG.Stats.Instance.moveSpeed.AddModifier(new RPG.AttributeModifier(-10, "Water", RPG.AttributeType.Percentage));
                }
            }

            inWater = true;
            MessageDispatcher.SendMessage(gameObject, _noyahId.id.ToString(), "OnEnterLiquid", tag, 0);
            MessageDispatcher.SendMessage("AirUIEnterLiquid");

            // false marks an enter; the Command relays it to the other clients.
            CmdSendLiquidEventToOthers(false, tag);
        }

        void ExitLiquid(string tag)
        {
            if (!hasAuthority)
                return;
            
            inWater = false;
            RPG.Stats.Instance.moveSpeed.RemoveModifier("Water");
            MessageDispatcher.SendMessage(gameObject, _noyahId.id.ToString(), "OnExitLiquid", tag, 0);
            MessageDispatcher.SendMessage("AirUIExitLiquid");
            CmdSendLiquidEventToOthers(true, tag);
        }

        /// <summary>
        /// The timers are evaluated here every frame before the air logic runs.
        /// </summary>
        void Update()
        {
            if (!hasAuthority)
            {
                return;
            }

            damageTimer.Evaluate();
            airBroadcastInterval.Evaluate();

            if (inWater)
            {
                // Any of these three accessories keeps air full.
                if (!PlayerInventory.Instance.HasAccessory("diving-gear") && !PlayerInventory.Instance.HasAccessory("explorer-suit") && !PlayerInventory.Instance.HasAccessory("explorer-suit-plus"))
                {
                    currentAir -= airLoseRatio * UnityEngine.Time.deltaTime;
                    currentAir = Mathf.Clamp(currentAir, 0, maxAir);
                }
                else
                {
                    currentAir = maxAir;
                }
            }
            else
            {
                currentAir = maxAir;
            }

            // The threshold is below 1, not 0, so damage starts before the clamp floor is reached.
            if (currentAir < 1f && inWater)
            {
                Hurt();
            }
        }

        [Command]
        void CmdSendLiquidEventToOthers(bool isExit, string tag)
        {
            RpcSendLiquidEventToOthers(isExit, tag);
        }

        /// <summary>
        /// Runs on every client. The owner returns at once because it already sent its local
        /// message.
        /// </summary>
        [ClientRpc]
        void RpcSendLiquidEventToOthers(bool isExit, string tag)
        {
            if (hasAuthority)
            {
                return;
            }
            
            if (isExit)
            {
                MessageDispatcher.SendMessage(gameObject, _noyahId.id.ToString(), "OnOtherExitLiquid", tag, 0);
            }
            else
            {
                MessageDispatcher.SendMessage(gameObject, _noyahId.id.ToString(), "OnOtherEnterLiquid", tag, 0);
            }
        }

        /// <summary>
        /// While damageTimer is waiting, calls are ignored, so at most one hit lands per 1.25 s,
        /// each removing chokeDamagePercentage of Max.
        /// </summary>
        public void Hurt()
        {
            if (!damageTimer.Waiting)
            {
                damageTimer.StartTimer(1.25f);
                Dravirel.RPG.Health.Instance.Remove((Dravirel.RPG.Health.Instance.Max * chokeDamagePercentage / 100), DamageType.Physic, true);
            }
        }
    }
}
