/*
 * Class asset that overwrites a Hero's primary attributes with its own and derives the Hero's
 * secondary stats from them using the fixed statMultiplier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Noyah.Creatures;


[CreateAssetMenu(fileName = "New HeroClass", menuName = "Database/Class/Base/Class")]
public class HeroClass : ScriptableObject
{
	public new string name;

    //ID
	private string id = Guid.NewGuid().ToString();

	[Header("Spec")]
	//Const
	private float statMultiplier = 15.87142f;

	[Header("Additional primary attributes")]
	//Additional Primary Attrs
	public float stamina;
	public float strength;
	public float intellect;
	public float agility;

	[Header("Skills")]
	//Skills
	public List<BaseSkill> skills;

	/*
		Update Hero Into this new class
	*/
	public void updateAttributes(Hero hero) {
		hero.stamina = stamina;
		hero.strength = strength;
		hero.intellect = intellect;
		hero.agility = agility;

		// Example: stamina 10 gives HP 158.7142 and HP regeneration 1.587142; strength 20 gives
		// attackDamage 15.87142 and armor 158.7142.
		hero.HP = statMultiplier * stamina;
		hero.HPRegeneration = (statMultiplier/100) * stamina;
		hero.mana = statMultiplier * intellect;
		hero.manaRegeneration = (statMultiplier/100) * intellect;
		hero.attackDamage = statMultiplier * strength * 0.05f;
		hero.magicDamage = statMultiplier * intellect * 0.05f;
		hero.critical = statMultiplier * agility * 0.0001f;
		hero.armor = statMultiplier * strength / 2;
		hero.block = statMultiplier * agility * 0.05f;
	}

	public string getID() {
		return id;
	}
}
