/*
 * A serializable pair of a client Transform and a Vector2 buffer. ClientTransformSync creates it
 * with a zero buffer.
 */
using UnityEngine;

namespace Dravirel.Network
{
	[System.Serializable]
	public class ClientTransformHistory {

		public Transform Transform;
        public Vector2 buffer;
	}

}
