/*
 * Moves its GameObject to the object tagged PlayerSpawnPoint, either at once or after a delay,
 * then raises PlayerManager's spawn event.
 */
using UnityEngine;
using Dravirel.Singletons;
namespace Dravirel.Character
{
	public class Spawner : MonoBehaviour
	{

		private Transform spawnPoint;

		void Awake()
		{
			GetSpawnPoint();
		}

		void Start()
		{
			GetSpawnPoint();
		}

		public void Spawn()
		{
			// Only x and y follow the spawn point; the current z is kept.
			transform.position = new Vector3(spawnPoint.position.x, spawnPoint.position.y, transform.position.z);

			PlayerManager.ThrowSpawnEvent();
		}

		public void DelayedSpawn(float time)
		{
			Invoke("Spawn", time);
		}

		private void GetSpawnPoint()
		{
			spawnPoint = GameObject.FindGameObjectWithTag("PlayerSpawnPoint").transform;
		}

	}
}
