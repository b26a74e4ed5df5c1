/*
 * Defines a skill's data as an asset: damage, knockback, element, attack type, buffs and flags. It
 * also computes the damage a given unit deals with the skill. The damage is either fixed, or
 * scaled from the unit's magic or physical attack and multiplied by a critical roll.
 */
using System.Collections.Generic;
using UnityEngine;
using Dravirel.Combat;
using Dravirel.Buff;
using Dravirel.Buff.Scriptable;

namespace Dravirel.DefinitiveCombat.Scriptable
{

	[CreateAssetMenu(fileName = "New Skill", menuName = "Combat/New Skill")]
	public class Skill : ScriptableObject
	{
		public string ID;

		public float damage;
		public float knockback;
		public Element element;
		public AttackType type;
		public bool isBenefic = false;
		public List<Buff.Scriptable.Buff> buffs;
		public bool isMagic = false;
		public bool ignoreArmor = false;
		public bool damageIsFixed = false;

		/// <summary>
		/// Fixed damage skips both the attack scaling and the critical roll. The other paths choose
		/// the attack stat by isMagic and multiply by CalcCritical.
		/// </summary>
		public float CalcDamageBasedOnUnit(Unit origin)
		{
			if (damageIsFixed)
			{
				return damage;
			}

			if (isMagic)
			{
				//Magic formula
				return CalcCritical(origin) * AttributeSummer.CalcPercentage(damage, origin.magicAttack);
			}
			else
			{
				//Physic Formula
				return CalcCritical(origin) * AttributeSummer.CalcPercentage(damage, origin.physicAttack);
			}			
		}

		public float CalcCritical(Unit origin)
		{
			// critical is read on a scale of 1000, so a value of 150 gives a chance of 0.15. A
			// successful roll multiplies damage by 2.5, otherwise by 1.
			if (Probability.GiveMe(origin.critical / 1000f))
				return 2.5f;
			else
				return 1;
		}
	}
}
