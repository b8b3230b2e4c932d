/*
 * Pushes this body away from another CanBounce body it touches, when canBeBounced is on. The push
 * is the other body's bounceForce plus a boost taken from that body's acceleration, which its own
 * FixedUpdate estimates from the change in velocity per physics step.
 */
using UnityEngine;

public class CanBounce : MonoBehaviour
{
    public float bounceForce;
    public float sprintFactor = 1;

    public bool canBeBounced;
    public Vector3 acceleration;
    Vector3 lastVelocity;
    Rigidbody rb;


    private void Start() {
        rb = gameObject.GetComponent<Rigidbody>();
    }

    private void OnCollisionEnter(Collision collision) {
        if(collision.gameObject.GetComponent<CanBounce>() != null && canBeBounced){    // handle collision force harder..
            var dir = collision.transform.position - transform.position;
            var otherRb = collision.gameObject.GetComponent<Rigidbody>();
            var cb = collision.gameObject.GetComponent<CanBounce>();
            var bounceF = cb.bounceForce;
            var sprintF = cb.sprintFactor;
            if (otherRb != null)
            {
                // Only the component along the line between the two centres counts, and its
                // magnitude is used whichever way it points.
                var accForce = Vector3.Project(cb.acceleration, dir);
                bounceF += accForce.magnitude * otherRb.mass * sprintF;
            }

            rb.AddForce(-bounceF * dir.normalized);

        }
    }

    void FixedUpdate()
    {
        if (!rb)
        {
            return;
        }
        
        // Example: a speed gain of 1 unit/s within a 0.02 s step gives 50 units/s².
        acceleration = (rb.velocity - lastVelocity) / Time.fixedDeltaTime;

        lastVelocity = rb.velocity;

    }
}
