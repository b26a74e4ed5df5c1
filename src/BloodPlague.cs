/*
 * A talent whose per-level numbers come from three AnimationCurves keyed at levels 1 to 5 and
 * evaluated at currentLevel. Init stores the talent in the static Instance. ApplyBloodPlagueDamage
 * then turns those numbers and the player's Stats into one hit, heals the player by a share of it
 * and posts a damage popup message. The description methods build rich text from localized
 * templates.
 */
using com.ootii.Messages;
using TordeVel.Internationalization;
using Dravirel.Combat;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using UnityEngine;

public class BloodPlague: Talent
{

    public static BloodPlague Instance;



    public float baseDamage => BaseDamage.Evaluate(currentLevel);
    public AnimationCurve BaseDamage = new AnimationCurve(new Keyframe[5] { new Keyframe(1, 20), new Keyframe(2, 30), new Keyframe(3, 40), new Keyframe(4, 50), new Keyframe(5, 60) });

    public float spellPowerPercentageScaling => SpellPowerPercentageScaling.Evaluate(currentLevel);
    public AnimationCurve SpellPowerPercentageScaling = new AnimationCurve(new Keyframe[5] { new Keyframe(1, 20), new Keyframe(2, 20), new Keyframe(3, 20), new Keyframe(4, 20), new Keyframe(5, 20) });

    public float drainPercentage => DrainPercentage.Evaluate(currentLevel);
    public AnimationCurve DrainPercentage = new AnimationCurve(new Keyframe[5] { new Keyframe(1, 20), new Keyframe(2, 22), new Keyframe(3, 30), new Keyframe(4, 40), new Keyframe(5, 50) });



    public override void Init(NoyahID noyahID)
    {
        base.Init(noyahID);

        Instance = this;
    }

    public void ApplyBloodPlagueDamage(string id, int stacks)
    {
        // Does nothing before Init has run or while the talent is locked.
        if (!init || !isUnlocked) return;

        var receiverID = id;
        // Worked example at level 1: base 20, scaling 20 and magicAttack 100 give 20 + 20·100/100
        // = 40. A bloodBonus of 10 then raises that to 44, and 2 stacks send 88 damage and heal
        // 88·20/100 = 17.6.
        var baseDmg = baseDamage + (this.spellPowerPercentageScaling * Stats.Instance.magicAttack.Current / 100f);
        baseDmg = baseDmg + ((baseDmg * Stats.Instance.bloodBonus.amount) / 100f);
        HitboxManager.Instance.CmdSendHit(baseDmg * stacks, receiverID, DamageType.Magic, false, false, 0f, 0, Elements.Blood);
        Health.Instance.Add((baseDmg * stacks * drainPercentage / 100));

        // The popup shows the same stacked amount that was sent as the hit.
        MessageDispatcher.SendMessage(gameObject, receiverID, "ShowMagicDamage", baseDmg * stacks, 0f);
    }

    public override string ToString()
    {
        var str = "";
        str += ParameterToString("damage", "Damage", BaseDamage, ParamType.Normal);
        str += ParameterToString("spell-power", "Spell Power", SpellPowerPercentageScaling, ParamType.Percentage);
        str += "\n\n\n";

        // The heading is fixed text and does not follow currentLevel.
        str += "Level 15\n";
        str += MaximizedDescription();

        return str;
    }

    public override string NormalDescription()
    {
        return InternationalizationManager.GetString(name, 1, "Your third basic attack applies Blood Plague to the target, dealing {{BaseDamage}} + ({{SpellPower}}) damage and draining {{DrainPercentage}} of the damage dealt every 3s for 9s, stacking up to 3x.")
            .Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamage.ToString("0.#") + "</color>")
            .Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageScaling.ToString("0.#") + "%" + " " + InternationalizationManager.GetString("spell-power") + "</color>")
            .Replace("{{DrainPercentage}}", "<color=#C3A186>" + drainPercentage.ToString("0.#") + "%" + "</color>");
    }

    public override string MaximizedDescription()
    {
        string color = "#A25646";

        // The colour is chosen by level, with one for above 14, one for exactly 14 and a third for
        // below 14.
        if (currentLevel > 14) color = "#DCCAB8";
        else if (currentLevel == 14) color = "#00B532";

        return "<color=" + color + ">" + InternationalizationManager.GetString(name + "-max", 1, "Enemies that approach targets with the plague will also become infected. The plague now stacks up to 5x.") + "</color>";
    }
}
