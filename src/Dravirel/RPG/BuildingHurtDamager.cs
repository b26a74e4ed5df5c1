/*
 * A HurtDamager for buildings. It attacks at a fixed level of 20, skips hurtboxes it does not own
 * or that are immune, and rolls a critical that multiplies damage by 2.25. Armor reduction goes
 * through ArmorManager using magic or physical armor, based on isMagicDamage, and then HP is
 * removed and statuses and knockback are applied.
 */
using UnityEngine;
using Dravirel.Helpers;
namespace Dravirel.RPG
{
    public class BuildingHurtDamager : HurtDamager
    {
        [Header("Building Damager")]
        private int buildingLevel = 20;
        public override float Damage => base.damage;
        
        public override void HandleDamage(IHurtBox targetHurtBox)
        {
            //Se não for o dono da hurtbox, não hitta.
            if(!targetHurtBox.IsOwner)
                return;
            if(targetHurtBox.IsImmune)
                return;
            //Calculando se foi critico
            var is_critical = PXDice.GiveMe(12);
            
            
            var damageToAdd = Damage;
            if (is_critical)
            {
                // Example: 40 damage becomes 90 before armor.
                damageToAdd *= 2.25f;
            }
            //Calculando armor
            damageToAdd = ArmorManager.Instance.ReduceDamage(damageToAdd, 
                    isMagicDamage?targetHurtBox.MagicArmor:targetHurtBox.Armor,buildingLevel,targetHurtBox.Level);
            

            //Adicionando dano
            targetHurtBox.Health.RemoveHP(damageToAdd, isMagicDamage?DamageType.Magic:DamageType.Physical, is_critical);
            ApplyStatuses(targetHurtBox);
            ApplyKnockback(targetHurtBox);
        }



    }
}
