/*
 * Dungeon affix assets that change a mob when their Decorate(GameObject) is called. The base
 * DungeonAffix holds an id, icon, title, description and an isBoss flag, which
 * DungeonMobController uses to decide whether the affix applies to a boss. Each subclass calls the
 * base and then looks up a component on the mob. Attack and armor bonuses add a modifier keyed
 * "dungeon" through StatsModifier; the health bonus raises EnemyHealth's max by a percentage; the
 * heal and AOE affixes set on-death flags on EnemyHealth. A mob without the needed component is
 * left unchanged.
 */
using DDebug;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using UnityEngine;


//Affixes
[CreateAssetMenu(fileName = "new DungeonAffix", menuName = "DungeonAffix/new AttackBonus",
	order = 0)]
public class DAAttackBonus : DungeonAffix
{
	public float percentage;


	public override void Decorate(GameObject mob)
	{
		base.Decorate(mob);
		StatsModifier sm = mob.GetComponent<StatsModifier>();
		// Passes the raw percentage under the key "dungeon".
		if (sm != null) sm.AddAttackModifier("dungeon", percentage, 10000000);
	}
}

[CreateAssetMenu(fileName = "new DungeonAffix", menuName = "DungeonAffix/new ArmorBonus",
	order = 0)]
public class DAArmorBonus : DungeonAffix
{
	public float percentage;


	public override void Decorate(GameObject mob)
	{
		base.Decorate(mob);
		StatsModifier sm = mob.GetComponent<StatsModifier>();
		if (sm != null) sm.AddArmorModifier("dungeon", percentage, 10000000);
	}
}

[CreateAssetMenu(fileName = "new DungeonAffix", menuName = "DungeonAffix/new HealthBonus",
	order = 0)]
public class DAHealthBonus : DungeonAffix
{
	public float percentage;


	public override void Decorate(GameObject mob)
	{
		base.Decorate(mob);
		EnemyHealth eHealth = mob.GetComponent<EnemyHealth>();
		// Example: Max 200 with percentage 25 gives 200 + 200 × 0.25 = 250.
		if (eHealth != null) eHealth.SetHPAffix(eHealth.Max + eHealth.Max * (percentage / 100));
	}
}

[CreateAssetMenuAttribute(fileName = "new DungeonAffix", menuName = "DungeonAffix/new SpiritDecay",
	order = 0)]
public class DASpiritDecay : DungeonAffix
{
	public float percentage;


	public override void Decorate(GameObject mob)
	{
	}
}


[CreateAssetMenuAttribute(fileName = "new DungeonAffix", menuName = "DungeonAffix/new Heal All On Death",
	order = 0)]
public class DAHeal : DungeonAffix
{
	public float percentage;


	public override void Decorate(GameObject mob)
	{
		base.Decorate(mob);
		EnemyHealth eHealth = mob.GetComponent<EnemyHealth>();
		if (eHealth != null)
		{
			eHealth.affixHealAfterDeath = true;
			// Stored as a fraction, so a percentage of 30 becomes 0.3.
			eHealth.affixHealAfterDeathPercentage = percentage / 100f;
		}
	}
}


[CreateAssetMenuAttribute(fileName = "new DungeonAffix", menuName = "DungeonAffix/new AOE",
	order = 0)]
public class DAAOE : DungeonAffix
{
	public float percentage;


	public override void Decorate(GameObject mob)
	{
		base.Decorate(mob);
		EnemyHealth eHealth = mob.GetComponent<EnemyHealth>();
		if (eHealth != null)
		{
			eHealth.affixAOEAfterDeath = true;
		}
	}
}






//Base class, USE THIS AS REF.

[CreateAssetMenuAttribute(fileName = "new DungeonAffix", menuName = "DungeonAffix/new DungeonAffix - NO CREATE THIS",
	order = 0)]
public class DungeonAffix : ScriptableObject
{
	public string id;

	public Sprite icon;

	public string defaultTitle;
	public string defaultDescription;
	public string translationId;


	/// <summary>
	/// Title and Description return the default strings directly.
	/// </summary>
	public string Title => defaultTitle;
	public string Description => defaultDescription;

	public bool isBoss = false;

	/// <summary>
	/// Does nothing; subclasses call it first and then apply their own change.
	/// </summary>
	public virtual void Decorate(GameObject mob)
	{
	}
}
