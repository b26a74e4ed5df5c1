/*
 * Passive that listens for BeforeHit messages and adds a flat amount of health or mana for each
 * hit whose hitbox id contains "Combo". Init subscribes after the base class has applied the
 * passive, and RemovePassive unsubscribes the same handler.
 */
using com.ootii.Messages;
using Dravirel.Helpers;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Passives {
    using Time = UnityEngine.Time;
    public class WeaponHitPassiveImplementation : Passive {
        public string id;

        public WeaponHitPassiveTypes stat;

        public float value;

        public void Load(string id, WeaponHitPassiveTypes type, float value) {
            this.id = id + Time.time + PXDice.Range(0, 10000000);
            
            stat = type;

            this.value = value;
        }

        public override void Init() {
            base.Init();
            // Subscribing in Init rather than OnApplyPassive means the listener exists only once
            // Init has run.
            MessageDispatcher.AddListener("BeforeHit", OnHit);
        }

        public void OnHit(IMessage message) {
            // The message data must be a HitData, or this cast throws.
            HitData hitData = (HitData) message.Data;
            
            // The substring match is case-sensitive, so a hitbox id such as "ComboSlash" qualifies
            // and "combo" does not.
            if (!hitData.hitboxId.Contains("Combo")) {
                return;
            }
            
            if (stat == WeaponHitPassiveTypes.Health_Regen) {
                Health.Instance.Add(value);
            } else {
                Mana.Instance.Add(value);
            }
        }

        public override void OnApplyPassive() {
            base.OnApplyPassive();
        }

        public override void RemovePassive() {
            base.RemovePassive();
            MessageDispatcher.RemoveListener("BeforeHit", OnHit);
        }
    }
}
