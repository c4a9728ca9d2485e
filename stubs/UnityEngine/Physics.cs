// Stand-in for UnityEngine's physics types. Nothing is simulated: AddForce changes the velocity, and
// the host sends OnCollisionEnter / OnTriggerEnter with SendMessage.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public sealed class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float perMass = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1 / mass : 1;
            float seconds = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1;
            velocity += force * (perMass * seconds);
        }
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
