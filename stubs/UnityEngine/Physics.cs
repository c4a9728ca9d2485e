// Stand-in for UnityEngine's physics types. Nothing is simulated: AddForce changes the velocity, and
// the host sends OnCollisionEnter / OnTriggerEnter with SendMessage.
namespace UnityEngine
{
    public enum ForceMode { Impulse }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;

        /// <summary>An impulse on a body of mass 1.</summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class Collider : Component
    {
        /// <summary>World-space bounds, set by the host.</summary>
        public Bounds bounds;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public ContactPoint[] contacts = new ContactPoint[0];
    }
}
