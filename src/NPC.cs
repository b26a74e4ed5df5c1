/*
 * Creature asset for NPCs that adds nothing to BaseCreature's fields.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "New Creature", menuName = "Database/Creature/NPC")]
public class NPC : BaseCreature
{
}
