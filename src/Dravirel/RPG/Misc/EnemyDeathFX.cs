/*
 * Plays a pooled death particle and sound at a position, then returns the object to the pool five
 * seconds later.
 */
using UnityEngine;
using Lean.Pool;
using Dravirel.Helpers;
using Dravirel.UI;

namespace Dravirel.RPG.Misc
{
	public class EnemyDeathFX : MonoBehaviour
	{
		public ParticleSystem particle;
		public AudioSource sound;

		public void Initialize(Vector3 postion)
		{
			transform.position = postion;

			particle.Play();
			sound.Play();

			// Despawn is called by name, so renaming it breaks the return to the pool.
			Invoke("Despawn", 5f);
		}

		public void Despawn()
		{
			LeanPool.Despawn(gameObject);
		}
	}
}
