/*
 * A ScriptableObject asset listing Skill assets, created from the Combat/GlobalSkillDatabase menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.DefinitiveCombat.Scriptable
{

	[CreateAssetMenu(fileName = "new GlobalSkillDatabase", menuName = "Combat/GlobalSkillDatabase")]
	public class GlobalSkillDatabase : ScriptableObject
	{
		public List<Skill> skills = new List<Skill>();
	}
}
