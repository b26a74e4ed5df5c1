// Stand-in for Unity's 3D physics as the 2D game touches it: no 3D colliders exist, so rays hit nothing; a Rigidbody keeps its spin.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default; return false; }
    }

    public partial class Rigidbody : Component
    {
        public float maxAngularVelocity { get; set; } = 7f;
        public float mass { get; set; } = 1f;
        Vector3 spin;
        public Vector3 angularVelocity { get => spin; set => spin = Vector3.ClampMagnitude(value, maxAngularVelocity); }
        /// <summary>The torque acts over one fixed step, as a call from each frame does in Unity.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            var t = transform.TransformDirection(torque);
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: angularVelocity += t / mass * dt; break;
                case ForceMode.Acceleration: angularVelocity += t * dt; break;
                case ForceMode.Impulse: angularVelocity += t / mass; break;
                default: angularVelocity += t; break;
            }
        }
    }
}
