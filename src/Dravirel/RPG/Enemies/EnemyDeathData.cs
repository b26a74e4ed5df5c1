/*
 * Carries what is known about a dead enemy: where it died, the xp and gold it gives, its death
 * particle type, and optionally its level and name.
 */
using UnityEngine;

namespace Dravirel.RPG.Enemies
{
	public class EnemyDeathData
	{
		public string name;
		public Vector3 deathPosition;
		public int xp;
		public int gold;
		public DeathParticleType deathParticleType;
		public int mobLevel;

		/// <summary>
		/// This shorter constructor leaves name null and mobLevel 0.
		/// </summary>
		public EnemyDeathData(Vector3 deathPosition, int xp, int gold, DeathParticleType deathParticleType)
		{
			this.deathPosition = deathPosition;
			this.xp = xp;
			this.gold = gold;
			this.deathParticleType = deathParticleType;
		}

		public EnemyDeathData(Vector3 deathPosition, int xp, int gold, DeathParticleType deathParticleType, int mobLevel, string name)
		{
			this.name = name;
			this.deathPosition = deathPosition;
			this.xp = xp;
			this.gold = gold;
			this.deathParticleType = deathParticleType;
			this.mobLevel = mobLevel;
		}
	}
}
