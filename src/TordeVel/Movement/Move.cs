/*
 * Declares three private To overloads for moving toward a target at a speed, optionally with a
 * Transform, flip flag or Rigidbody2D; their bodies are empty.
 */
using Mirror;
using UnityEngine;

namespace TordeVel.Movement
{    
    public class Move
    {

        private void To(Transform position, Vector3 to, bool flip, float speed)
        {

        }

        private void To(Transform position, Vector3 to, bool flip, float speed, Rigidbody2D rb2d)
        {

        }

        private void To(Vector3 to, float speed, Rigidbody2D rb2d)
        {

        }

    }
}
