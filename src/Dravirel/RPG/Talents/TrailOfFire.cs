/*
 * Fires a fire-trail hitbox when the owning player's "StartDash" message arrives. Init registers
 * the listener under the NoyahID and disables the hitbox, and OnDestroy removes the listener.
 * ActivateTalent checks the unlock state and a cooldown timer, plays the feedback for the facing
 * side, asks TalentManager to mirror the effect and enables the hitbox for _timeActive seconds.
 * SyncFXOnNetwork replays only the visual side.
 */
using com.ootii.Messages;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.GameInput;
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG.Talents {
    using Character = MoreMountains.CorgiEngine.Character;
    public class TrailOfFire : Talent {

        [SerializeField, Header("Talent")] private float talentCooldown = 15;

        [SerializeField] private Collider2D _hitboxCollider;
        [SerializeField] private MMFeedbacks _feedbacks;
        [SerializeField] private MMFeedbacks _leftFeedbacks;

        [SerializeField] private float _timeActive =0.7f;

        [Header("Effects")]
        public float moveSpeedReduction=30;
        public int moveSpeedReductionTime=7;

        PXTimer _cooldown;
        public static TrailOfFire Instance;

        Dravirel.MONNetwork.Core.NoyahID _listenerID;
        bool _listening;

        void Start()
        {
            // The cooldown starts running at once, so with the default 15 the first dash can
            // trigger the trail only after that timer finishes. Update advances the timer only
            // once init is set.
            _cooldown = new PXTimer();
            
            _cooldown.StartTimer(talentCooldown);
        }

        public override void Init(Dravirel.MONNetwork.Core.NoyahID noyahID) {
            base.Init(noyahID);
            Instance = this;
            MessageDispatcher.AddListener("StartDash", noyahID.GetID(), ActivateTalent);
            _listenerID = noyahID;
            _listening = true;
            _hitboxCollider.enabled = false;
        }

        void OnDestroy()
        {
            // _listening is set only by Init, so an object that never registered skips the
            // removal.
            if(_listening == false)
                return;

            MessageDispatcher.RemoveListener("StartDash", _listenerID.GetID(), ActivateTalent);
            _listening = false;
        }

        void ActivateTalent(com.ootii.Messages.IMessage message)
        {
            if(isUnlocked == false)
                return;
            
            if(_cooldown.Waiting)
                return;
            
            _cooldown.ClearTimer();
            _cooldown.StartTimer(talentCooldown);

            var facingRight = Character.Instance.IsFacingRight;

            if(facingRight)
                _feedbacks.PlayFeedbacks();
            else
                _leftFeedbacks.PlayFeedbacks();

            TalentManager.Instance.ShowTalentFXOnNetwork(this.name,false,facingRight);
            _hitboxCollider.enabled = true;
            // With _timeActive at 0.7, the hitbox stays enabled for 0.7 seconds after the dash
            // before DisableCollider turns it off.
            Invoke(nameof(DisableCollider), _timeActive);
            
        }

        void DisableCollider()
        {
            _hitboxCollider.enabled = false;
        }

        void Update() {
            
            if(init == false)
                return;
            
            _cooldown.Evaluate();
            
        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
		
            // The copy with init set already played its feedback in ActivateTalent, so only copies
            // with init false play it here.
            if(init)
                return;
            
            if(facingRight)
                _feedbacks.PlayFeedbacks();
            else
                _leftFeedbacks.PlayFeedbacks();
        }
    }
}
