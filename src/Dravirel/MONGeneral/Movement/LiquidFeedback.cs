/*
 * Plays the enter and exit feedbacks for each liquid type for one owner. It listens for four
 * messages filtered by the owner's id string and treats the owner's own messages and the "Other"
 * messages with the same handlers. Each handler finds the config whose name matches the liquid tag
 * in the message and plays that config's MMFeedbacks. The static Instance is set one second after
 * Start, and only when the linked controller has authority.
 */
using System;
using System.Linq;
using com.ootii.Messages;
using MoreMountains.Feedbacks;
using Dravirel.MONNetwork.Core;
using UnityEngine;

namespace Dravirel.MONGeneral.Movement
{
    /// <summary>
    /// Settings for one liquid, keyed by a name that must equal the collider tag sent in the liquid
    /// messages.
    /// </summary>
    [Serializable]
    public class LiquidFeedbackConfig
    {
        public string name;
        public MMFeedbacks enterFeedback;
        public MMFeedbacks exitFeedback;
        public float moveSpeedModifier = -50f;
        public float fallMultiplier = 0.1f;
        public float ascentMultiplier = 2.25f;

        public LiquidFeedbackConfig(string name)
        {
            this.name = name;
        }
    }
    
    public class LiquidFeedbackPlayer : MonoBehaviour
    {
        /// <summary>
        /// There is one default entry per tag. Lookups take the first matching name, so a duplicate
        /// name hides the entries after it. A tag with no entry plays nothing.
        /// </summary>
        public LiquidFeedbackConfig[] feedbacks = new[]
        {
            new LiquidFeedbackConfig("Untagged"),
            new LiquidFeedbackConfig("Ocean"),
            new LiquidFeedbackConfig("Honey"),
            new LiquidFeedbackConfig("Lava"),
            new LiquidFeedbackConfig("Poison"),
        };

        public LiquidController controller;
        public static LiquidFeedbackPlayer Instance;

        public NoyahID owner;

        void Start()
        {
            // Until this delayed call runs, Instance keeps null or its previous value. It is never
            // set on an object whose controller lacks authority.
            Invoke("SetInstance", 1f);
            // The owner's id string acts as the message filter, so only messages sent for this
            // owner reach the handlers. owner must be assigned before Start, or this line throws.
            MessageDispatcher.AddListener("OnEnterLiquid", owner.id.ToString(), OnEnterLiquid);
            MessageDispatcher.AddListener("OnExitLiquid", owner.id.ToString(), OnExitLiquid);
            MessageDispatcher.AddListener("OnOtherEnterLiquid", owner.id.ToString(), OnEnterLiquid);
            MessageDispatcher.AddListener("OnOtherExitLiquid", owner.id.ToString(), OnExitLiquid);
        }

        void OnDestroy()
        {
            // Compared by reference: the owner may be destroyed before this component, and its id
            // is still readable then.
            if (ReferenceEquals(owner, null))
                return;

            MessageDispatcher.RemoveListener("OnEnterLiquid", owner.id.ToString(), OnEnterLiquid);
            MessageDispatcher.RemoveListener("OnExitLiquid", owner.id.ToString(), OnExitLiquid);
            MessageDispatcher.RemoveListener("OnOtherEnterLiquid", owner.id.ToString(), OnEnterLiquid);
            MessageDispatcher.RemoveListener("OnOtherExitLiquid", owner.id.ToString(), OnExitLiquid);
        }

        void SetInstance()
        {
            if (controller.hasAuthority)
            {
                Instance = this;
            }
        }

        void OnEnterLiquid(IMessage message)
        {
            string tag = (string)message.Data;
            // The message data must be a string tag. Equals compares case-sensitively, so "ocean"
            // does not match "Ocean".
            LiquidFeedbackConfig feedback = feedbacks.FirstOrDefault(f => f.name.Equals(tag));
            if (feedback != null)
            {
                feedback.enterFeedback?.PlayFeedbacks();
            }
        }
        
        void OnExitLiquid(IMessage message)
        {
            string tag = (string)message.Data;
            LiquidFeedbackConfig feedback = feedbacks.FirstOrDefault(f => f.name.Equals(tag));
            if (feedback != null)
            {
                feedback.exitFeedback?.PlayFeedbacks();
            }
        }
    }
}
