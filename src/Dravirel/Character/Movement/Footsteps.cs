/*
 * Plays a footstep sound that depends on the surface while the character runs. Each LateUpdate
 * looks for ground colliders under stepCheck; when it finds one, it checks the state of the base
 * animator layer and throttles by soundRate. It then fetches a clip for the ground's tag from
 * FootstepsManager and plays it on source.
 */
using UnityEngine;
using MoreMountains.Tools;
using MONScripts.Misc;
using MoreMountains.CorgiEngine;
using Dravirel.RPG;

namespace Dravirel.Character.Movement
{
    using Time = UnityEngine.Time;
	public class Footsteps : MonoBehaviour
	{
		public Transform stepCheck;
		public AudioSource source;
		public LayerMask whatIsGround;
		public float groundCheckRadius;
		/// <summary>
		/// Minimum seconds between steps; with 0.05 at most 20 steps sound per second.
		/// </summary>
		public float soundRate = 0.05f;
		public float lastStep;

		[SerializeField] private Transform _sfxPoint;

		private Transform _transform;
		private MoreMountains.CorgiEngine.Character _character;

		void Start()
		{
			lastStep = Time.time;
			_character = GetComponent<MoreMountains.CorgiEngine.Character>();
			_transform = transform;
		}

		void LateUpdate()
		{
			Collider2D ground = Physics2D.OverlapCircle(stepCheck.position, groundCheckRadius, whatIsGround);
			if (ground)
			{
				Footsteep(ground);
			}
		}

		void Footsteep(Collider2D ground)
		{
			AnimatorStateInfo anim = _character._animator.GetCurrentAnimatorStateInfo(0);
			if (Time.time >= lastStep + soundRate)
			{
				if (anim.IsName("run_1") || anim.IsName("run_2"))
				{
					if (ground.tag != null)
					{
						// The timer resets before the clip lookup, so a tag with no clip, or a
						// paralyzed character, still waits out soundRate.
						lastStep = Time.time;
						AudioClip tempClip = FootstepsManager.Instance.GetFootstep(ground.tag);
						if (tempClip != null && !Swift.Instance.Paralyzed)
						{
							source.clip = tempClip;
							source.Play();
						}
					}
				}
			}
		}
	}
}
