/*
 * Moves a hero's Rigidbody2D during a skill's motion, either straight up (rising) or forward in
 * the facing direction (fronting). Rise, Front and Fall switch between these states, and
 * FixedUpdate applies the velocity on the authority client. RisingSunBlocker sets block to stop
 * the upward motion.
 */
using UnityEngine;
using Mirror;

namespace Dravirel.DefinitiveCombat.Misc
{
    using Time = UnityEngine.Time;

	public class RisingSun : NetworkBehaviour
	{
		private HeroControllerManager _controller;
		public float speed = 100;
		public float frontSpeed = 100;
		public bool fronting = false;
		public Rigidbody2D rb2d;
		public bool rising;
		public bool block;

		private void Start()
		{
			_controller = GetComponent<HeroControllerManager>();
		}

		private void FixedUpdate()
		{
			// Only the authority client drives the body, so velocities are never written on other
			// clients.
			if (!this.hasAuthority)
				return;

			if (rising && !block)
			{
				// Inside FixedUpdate, Time.deltaTime equals the fixed timestep. With speed 100 and
				// a 0.02 s step, the upward velocity is 2 units per second.
				rb2d.velocity = new Vector2(0, speed * Time.deltaTime);
			}
			else if (rising)
			{
				rb2d.velocity = Vector2.zero;
			}
			// Fronting is checked last, so if both flags were set its horizontal velocity would
			// replace the rising one.
			if (fronting)
			{
				rb2d.velocity = new Vector2((_controller.facingRight ? frontSpeed : -frontSpeed) * Time.deltaTime, 0);
			}
		}

		public void Front()
		{
			if (!this.hasAuthority)
				return;

			block = false;
			fronting = true;
			rising = false;
			// Kinematic mode keeps gravity and collisions from pushing the body off the velocity
			// set in FixedUpdate.
			rb2d.isKinematic = true;
		}

		public void Rise()
		{
			if (!this.hasAuthority)
				return;

			// Rise leaves block as it is, so a block raised earlier stays in effect until Front or
			// Fall clears it.
			fronting = false;
			rising = true;
			rb2d.isKinematic = true;
		}

		public void Fall()
		{
			if (!this.hasAuthority)
				return;

			fronting = false;
			rising = false;
			// Makes the body dynamic again so that gravity takes over, and clears every motion
			// flag and block.
			rb2d.isKinematic = false;
			block = false;
		}
	}
}
