/*
 * Empty abstract asset type; HeroClass keeps a list of these as its skills.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "New Skill", menuName = "Database/Skill/BaseSkill")]
public abstract class BaseSkill : ScriptableObject
{

}
