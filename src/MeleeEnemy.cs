/*
 * Creature asset for ground melee enemies. It adds a varSpeed flag and three AI tuning values,
 * each ranged 0 to 100 in the inspector, to BaseCreature.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "New Creature", menuName = "Database/Creature/Enemy/Melee")]
public class MeleeEnemy : BaseCreature
{
	public bool varSpeed;

	[Header("Ground Melee AI")]
	[Range(0, 100)]
	public int walkLeftPriority = 50;
	[Range(0, 100)]
	public int walkRightPriority = 50;
	[Range(0, 100)]
	public int movementUpdateRate = 5;
}
