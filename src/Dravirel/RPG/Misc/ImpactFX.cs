/*
 * Plays a pooled impact particle and sound, then hands the object back to the pool after
 * despawnTime seconds.
 */
using Lean.Pool;
using UnityEngine;

namespace Dravirel.RPG.Misc
{
	public class ImpactFX : MonoBehaviour
	{
		[SerializeField]
		private ParticleSystem _particle;
		[SerializeField]
		private AudioSource _sound;

		public float despawnTime = 1.5f;

		public void Play()
		{
			_particle.Play();
			_sound.Play();

			LeanPool.Despawn(gameObject, despawnTime);
		}
	}
}
