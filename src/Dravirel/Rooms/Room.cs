/*
 * Serializable entry pairing a room's display name and id with its prefab.
 */
using UnityEngine;

namespace Dravirel.Rooms
{
	[System.Serializable]
	public class Room
	{
		[Header("Naming")]
		public string name;
		public string id;
		[Header("Prefab")]
		public GameObject prefab;
	}
}
