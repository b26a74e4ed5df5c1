/*
 * Writes `speed` times Time.deltaTime (inside FixedUpdate, the fixed timestep) into the
 * Rigidbody2D velocity on every physics step, replacing any velocity set elsewhere.
 */
using UnityEngine;

namespace Dravirel.Physics
{
    using Time = UnityEngine.Time;
    public class SpeedKeeper : MonoBehaviour
    {
        private Rigidbody2D _rigidbody;
        public Vector2 speed;

        private void Start() 
        {
            _rigidbody = GetComponent<Rigidbody2D>();
        }

        private void FixedUpdate() 
        {
            if(_rigidbody != null)
            {
                _rigidbody.velocity = speed * Time.deltaTime;
            }
        }
    }
}
