/*
 * Handles Space presses for jumping. A press on the ground arms one extra jump, and a press in the
 * air spends it. Each jump writes the jump value into CarController, which applies it once as an
 * upward force.
 */
using UnityEngine;


public class CanDoubleJump : MonoBehaviour
{
    public float speedFactor = 20f;
    public float speed = 1f;
    public float sprint = 2f;
    public float jump = 5f;
    public float bouncerForce = 10f;
    Rigidbody rb;
    float movementX;
    float movementY;
    // The jump is the car's one-shot jump force, which CarController applies in FixedUpdate.
    float movementUp { set { GetComponent<CarController>().movementUp = value; } }
    float currentSpeed;
    float distToGround;
    bool canDoubleJump;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        distToGround = GetComponent<Collider>().bounds.extents.y;
        // Starting in the air allows one jump before the first landing.
        canDoubleJump = !IsGrounded();
    }

    void Update()
    { 
         if(Input.GetKeyDown(KeyCode.Space)) {
             if(IsGrounded()){
                canDoubleJump = true;
                movementUp = jump;
             }
             else if (canDoubleJump){
                canDoubleJump = false;
                movementUp = jump; 
             }   
         }

    }

    private bool IsGrounded()
    {
        // The ray reaches 0.1 past the collider's half height, so it counts as grounded only when
        // the floor is within that margin.
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.1f );
    }

}
