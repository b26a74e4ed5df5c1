/*
 * Holds an enemy's element, corruption flag and list of archetypes for other components to read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.RPG.Enemies
{
	public class Archetypes : MonoBehaviour
	{
		public Elements element;
		public bool isACorruptionMob = false;
		
		public List<Archetype> archetypes = new List<Archetype>();
	}
}
