/*
 * Holds one behaviour option: its raw score, its curve-weighted score, the action to run, and the
 * priority that breaks ties.
 */
using UnityEngine;

namespace Dravirel.UtilityAI
{
	[System.Serializable]
	public class Utility{
		public string title;
		public float value = 0.0f;
		public float evaluatedValue = 0.0f;
		public UtilityAction action;
		public int priority;
	}
}
