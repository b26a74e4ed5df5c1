/*
 * Spawns damage popups above an entity from three sources: ITarget.OnDamageApplied hits, Burning
 * ticks and "ShowMagicDamage" messages keyed to this entity's NoyahID. Each path picks a prefab
 * from CombatUIConfig.Instance (critical, physical, magical or healing). It spawns the prefab from
 * LeanPool under the shared in-game canvas, one unit above pivot, and starts it with the value.
 * ITarget and NoyahID must be on the same GameObject; Burning is optional.
 */
using Lean.Pool;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.UI.RPG
{
    public class DamagePopupManager : MonoBehaviour
    {
        public Transform pivot;
        private ITarget target;
        private Burning _burning;
        private StatsModifier _stats;
        private NoyahID _noyahID;

        void Start()
        {
            target = GetComponent<ITarget>();
            target.OnDamageApplied += ThrowPopup;

            _burning = GetComponent<Burning>();
            _stats = GetComponent<StatsModifier>();
            _noyahID = GetComponent<NoyahID>();

            if(_burning != null)
            {
                _burning.OnBurnDamage += OnBurnDamage;
            }

            // Registered with this entity's ID as the filter, the same ID OnDestroy passes when it
            // removes the listener.
            com.ootii.Messages.MessageDispatcher.AddListener("ShowMagicDamage", _noyahID.GetID(), OnShowMagicDamage);
        }

        void OnDestroy()
        {
            // Compared by reference: the NoyahID may be destroyed before this component.
            if (ReferenceEquals(_noyahID, null))
                return;

            com.ootii.Messages.MessageDispatcher.RemoveListener("ShowMagicDamage", _noyahID.GetID(), OnShowMagicDamage);
        }

        private void OnShowMagicDamage(com.ootii.Messages.IMessage message)
        {
            // Data must be a boxed float. These messages always show as non-critical magic damage.
            ShowPopup((float)message.Data, DamageType.Magic, false);
        }

        private void OnBurnDamage(int id, float damage)
        {
            // Burn ticks show only when the id matches the static NoyahID.Instance, not this
            // entity's own _noyahID.
            if(NoyahID.Instance.id == id)
            {
                ShowPopup(damage, DamageType.Magic, false);
            }
            
        }

        public void ThrowPopup(DamageResult result, Hitbox hitbox)
        {
            GameObject popup;

            // Any intent other than harmful uses the healing prefab, whatever the damage type or
            // critical flag.
            if(hitbox.damage.intent == DamageIntent.harmful)
            {
                // Among harmful hits, a critical takes the critical prefab before the damage type
                // is looked at.
                if(result.isCritical)
                {
                    popup = LeanPool.Spawn(CombatUIConfig.Instance.criticalDamagePopup, CombatUIConfig.Instance.IngameCanvas);
                }
                else
                {
                    // Every type other than Physic, not only Magic, falls through to the magical
                    // prefab.
                    if(hitbox.damage.type == DamageType.Physic)
                    {
                        popup = LeanPool.Spawn(CombatUIConfig.Instance.physicalDamagePopup, CombatUIConfig.Instance.IngameCanvas);
                    }
                    else
                    {
                        popup = LeanPool.Spawn(CombatUIConfig.Instance.magicalDamagePopup, CombatUIConfig.Instance.IngameCanvas);
                    }
                }
                
                
            }
            else
            {
                popup = LeanPool.Spawn(CombatUIConfig.Instance.healingDamagePopup, CombatUIConfig.Instance.IngameCanvas);
            }

            // Places the popup one world unit above pivot, on the same x and z.
            popup.transform.position = new Vector3(pivot.position.x, pivot.position.y + 1, pivot.position.z);
            popup.GetComponent<DamagePopup>().Initialize(result.damage);
        }

        /// <summary>
        /// Chooses prefabs the same way as ThrowPopup but has no intent check, so it never spawns
        /// the healing popup.
        /// </summary>
        public void ShowPopup(float value, DamageType damageType, bool isCritical = false)
        {
            GameObject popup;

            if (isCritical)
            {
                popup = LeanPool.Spawn(CombatUIConfig.Instance.criticalDamagePopup, CombatUIConfig.Instance.IngameCanvas);
            }
            else
            {
                if (damageType == DamageType.Physic)
                {
                    popup = LeanPool.Spawn(CombatUIConfig.Instance.physicalDamagePopup, CombatUIConfig.Instance.IngameCanvas);
                }
                else
                {
                    popup = LeanPool.Spawn(CombatUIConfig.Instance.magicalDamagePopup, CombatUIConfig.Instance.IngameCanvas);
                }
            }

            popup.transform.position = new Vector3(pivot.position.x, pivot.position.y + 1, pivot.position.z);
            popup.GetComponent<DamagePopup>().Initialize(value);
        }



    }
}
