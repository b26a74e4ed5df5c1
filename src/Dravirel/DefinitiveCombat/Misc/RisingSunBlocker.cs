/*
 * Stops a RisingSun ascent by raising its block flag whenever this trigger touches a layer in
 * whatIsCollision. The trigger is armed only while the ascent runs.
 */
using UnityEngine;

namespace Dravirel.DefinitiveCombat.Misc
{

	public class RisingSunBlocker : MonoBehaviour
	{
		public RisingSun RisingSun;
		public LayerMask whatIsCollision;
		private Collider2D _collider2D;

		private void Start()
		{
			_collider2D = GetComponent<Collider2D>();
		}

		public void Update()
		{
			// The collider is enabled only while rising, so contacts at other times never raise
			// block.
			if (RisingSun.rising)
			{
				_collider2D.enabled = true;
			}
			else
			{
				_collider2D.enabled = false;
			}
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			// OR-ing in the layer's bit leaves the mask unchanged only if that bit was already
			// set. For a mask of 0b0100, layer 2 matches and layer 3 does not.
			if (whatIsCollision == (whatIsCollision | (1 << other.gameObject.layer)))
			{
				RisingSun.block = true;
			}
		}

		private void OnTriggerStay2D(Collider2D other)
		{
			if (whatIsCollision == (whatIsCollision | (1 << other.gameObject.layer)))
			{
				RisingSun.block = true;
			}
		}
	}
}
