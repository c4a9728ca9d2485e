/*
 * Gives the rigidbody a small random kick after a collision: the contact normal is rotated by a
 * random yaw and applied as an impulse on the next physics step.
 */
using UnityEngine;

public class RandomForceOnCollision : MonoBehaviour
{
    private Rigidbody rb;
    [SerializeField] private float randomDegree = 45.0f;

    private Vector3 impulse;
    public Quaternion randomRotation;
    private bool colliding = false;

    // Start is called before the first frame update
    void Start() {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update() {
    }

    void OnCollisionEnter(Collision collision)
    {
        foreach (ContactPoint contact in collision.contacts) {
            // Each contact overwrites impulse, so only the last contact's rotated normal is kept.
            impulse = Quaternion.AngleAxis(Random.Range(-randomDegree,randomDegree), Vector3.up) * contact.normal;
            colliding = true;
        }
    }

    private void FixedUpdate() {
        if(colliding == true) {
            // Scales the impulse by a random factor from 0 to 0.5, and the flag makes it apply
            // once per collision.
            rb.AddForce(impulse * Random.Range(0.0f, 0.5f), ForceMode.Impulse);
            colliding = false;
        }
    }
}
