using System;
using System.Collections.Generic;
using Dravirel.Passives;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Perks {
    
    /// <summary>
    /// Perk adding a flat value times the stack count to one stat, under the perk id as modifier
    /// id.
    /// </summary>
    public class AttributePerk : Perk
    {
        [Header("Detalhes do Perk")]
        public StatType stat; // A stat que este perk afetará
        public float value = 10; // O valor que será somado à stat

        // Método chamado quando o perk é removido
        public override void Remove()
        {
            base.Remove();
            // The modifier id is the perk id, so only one modifier per perk is ever on a stat.
            GetAttribute().RemoveModifier(id); // Remove o modificador que foi aplicado
        }

        // Método chamado quando o perk é aplicado (adiciona o efeito)
        public override void OnApplyPerk()
        {
            base.OnApplyPerk();
            ApplyPerkEffect(); // Aplica o efeito do perk
        }

        // Método chamado quando o perk é alterado (permite atualização dinâmica)
        public override void OnPerkChange()
        {
            base.OnPerkChange();
            // Removing before adding keeps exactly one modifier. Example: value 10 at amount 3
            // gives a single +30, not 10+20+30.
            GetAttribute().RemoveModifier(id); // Remove o modificador anterior
            ApplyPerkEffect(); // Reaplica com novo valor
        }

        // Método para aplicar o efeito do perk (adiciona o modificador)
        private void ApplyPerkEffect()
        {
            GetAttribute().AddModifier(new AttributeModifier(value * amount, id, AttributeType.Simple));
        }

        // Método responsável por retornar o atributo específico baseado no StatType
        private RPG.Attribute GetAttribute()
        {
            // Usa o switch para selecionar a stat correspondente
            switch (stat)
            {
                case StatType.Armor:
                    return Stats.Instance.armor; // Atualiza o armor
                case StatType.MagicArmor:
                    return Stats.Instance.magicArmor; // Atualiza o magicArmor
                case StatType.Attack_power:
                    return Stats.Instance.attack; // Atualiza o attack
                case StatType.Spell_power:
                    return Stats.Instance.magicAttack; // Atualiza o magicAttack
                case StatType.Move_speed:
                    return Stats.Instance.moveSpeed; // Atualiza o moveSpeed
                case StatType.Attack_speed:
                    return Stats.Instance.attackSpeed; // Atualiza o attackSpeed
                case StatType.Critical:
                    return Stats.Instance.critical; // Atualiza o critical
                case StatType.Cooldown_Reduction:
                    return Stats.Instance.cooldownReduction; // Atualiza o cooldownReduction
                case StatType.Fishing_Power:
                    return Stats.Instance.fishingPower; // Atualiza o fishingPower
                case StatType.Gathering_Power:
                    return Stats.Instance.gatheringPower; // Atualiza o gatheringPower
                case StatType.Health_Regeneration:
                    return Stats.Instance.healthRegeneration; // Atualiza o healthRegeneration
                case StatType.Mana_Regeneration:
                    return Stats.Instance.manaRegeneration; // Atualiza o manaRegeneration
                case StatType.Spirit:
                    return Stats.Instance.spirit; // Atualiza o spirit
                case StatType.Drain:
                    return Stats.Instance.drain; // Atualiza o drain
                case StatType.Retaliation:
                    return Stats.Instance.retaliation; // Atualiza o retaliation
                default:
                    return Stats.Instance.retaliation; // Retorna retaliation se não encontrar a stat
            }
        }
    }
}
