/*
 * Turns a configured Effect template into a new instance of the subclass matching its type field.
 * Each case passes the template to that subclass's copy constructor, so the result carries every
 * tuning value while the template itself stays untouched. The result is not yet built. Callers
 * must run Build with target and origin before Apply; otherwise it reports as expired and does
 * nothing.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Dravirel.Buff.Effects;

namespace Dravirel.Buff.Factories
{
    public static class EffectFactory
    {
        public static Effect Create(Effect effect)
        {
            // Stays null for any EffectType without a case below, so such types yield null rather
            // than an exception.
            Effect e = null;

            switch (effect.type)
            {
                // Only the class of the result depends on effect.type; the type field is copied
                // unchanged, so passing the result to Create again would select the same class.
                case EffectType.HealingOverTime: e = new HealingOverTime(effect); break;
                case EffectType.DamageOverTime: e = new DamageOverTime(effect); break;
                case EffectType.Damage: e = new Damage(effect); break;
                case EffectType.Healing: e = new Healing(effect); break;
                case EffectType.Mana: e = new Mana(effect); break;
                case EffectType.ManaOverTime: e = new ManaOverTime(effect); break;
                case EffectType.HPDrain: e = new HPDrain(effect); break;
                case EffectType.HPDrainOverTime: e = new HPDrainOverTime(effect); break;
                case EffectType.ManaDrain: e = new ManaDrain(effect); break;
                case EffectType.ManaDrainOverTime: e = new ManaDrainOverTime(effect); break;

                case EffectType.Stun: e = new Stun(effect); break;
                case EffectType.Snare: e = new Snare(effect); break;
                case EffectType.Slow: e = new Slow(effect); break;
                case EffectType.Swift: e = new Swift(effect); break;
                case EffectType.Sleep: e = new Sleep(effect); break;
                case EffectType.Immune: e = new Immune(effect); break;
                case EffectType.Invisible: e = new Invisible(effect); break;

                case EffectType.FortifyAttack: e = new FortifyAttack(effect); break;
                case EffectType.FortifyMAttack: e = new FortifyMAttack(effect); break;
                case EffectType.FortifyArmor: e = new FortifyArmor(effect); break;
                case EffectType.FortifyMagicArmor: e = new FortifyMagicArmor(effect); break;
                case EffectType.FortifyAttackSpeed: e = new FortifyAttackSpeed(effect); break;
                case EffectType.ReduceCooldown: e = new ReduceCooldown(effect); break;
                case EffectType.FortifyCritical: e = new FortifyCritical(effect); break;

                case EffectType.WeakAttack: e = new WeakAttack(effect); break;
                case EffectType.WeakMAttack: e = new WeakMAttack(effect); break;
                case EffectType.WeakArmor: e = new WeakArmor(effect); break;
                case EffectType.WeakMagicArmor: e = new WeakMagicArmor(effect); break;
                case EffectType.WeakAttackSpeed: e = new WeakAttackSpeed(effect); break;
                case EffectType.IncreaseCooldown: e = new IncreaseCooldown(effect); break;
                case EffectType.WeakCritical: e = new WeakCritical(effect); break;

                case EffectType.FortifyHP: e = new FortifyHP(effect); break;
                case EffectType.FortifyMana: e = new FortifyMana(effect); break;
            }

            // A new instance per call, so units given the same template each keep their own
            // expiry, target and tick state.
            return e;
        }

    }
}
