/*
 * Drives a player car from the Input System move action. OnMove stores the steering and forward
 * inputs and sets the push force. FixedUpdate turns the car, applies the drive and one-shot jump
 * forces, then caps speed and brakes. DashAndCollisionManager writes the same fields for dashing.
 * Touching a SuperPowerUp pickup switches the car to dash values for ten seconds through a
 * coroutine that restores the walking values when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;


public class CarController : MonoBehaviour
{
    public float speedFactor;
    public float dashFactor = 0.5f;
    public float rotateSpeed;  
    public float rotateFactor;

    public float jumpSpeed = 300f;
    public float maxAcceleration;
    public float maxWalkAcceleration;
    public float maxDashAcceleration;
    public float bouncerForce = 200f;
    public Rigidbody rb;

    public float movementX;
    public float movementForward;
    public float movementUp;
    public float currentAcceleration;
    private float distToGround;

    public PlayerInput playerInput;

    public InputAction moveAction;

    public CameraController camControl;

    public bool superPowerUp;

    public Image DashIndicator;

    public Color dashIndicatoriginal;

    public Color powerUpIndicator;

    public bool directionalKeyDown;

    public AudioClip powerupSound;

    public Camera topCam;

    void Start()
    {
        playerInput = GetComponent<PlayerInput>();
        moveAction = playerInput.currentActionMap.FindAction("Move");

        rb = GetComponent<Rigidbody>();

        distToGround = GetComponent<Collider>().bounds.extents.y;
        // The walking force scales with mass. The same number also serves as the speed cap: mass 1
        // and speedFactor 10 give a force of 10 and a cap of 10.
        maxWalkAcceleration = rb.mass * (speedFactor);
        // DashAndCollisionManager raises this on each car-to-car hit.
        maxDashAcceleration = 10f;
        maxAcceleration = maxWalkAcceleration;
        superPowerUp = false;
        directionalKeyDown = false;
        rotateSpeed = 50f;
        rotateFactor = 5f;
    }

    public void OnMove(InputAction.CallbackContext context)
    {
        if(context.action == moveAction){
            // During the power-up, every move event forces dash force and dash cap, even without
            // the dash button.
            if (this.superPowerUp){
                currentAcceleration = rb.mass *  (speedFactor + dashFactor);
                maxAcceleration = maxDashAcceleration;
            }
                

            else if(currentAcceleration < maxWalkAcceleration){
                currentAcceleration  = rb.mass * (speedFactor);
            }

            if (context.performed){
                Vector2 movement = context.ReadValue<Vector2>();
                this.movementX = movement.x;
                movementForward = movement.y;
                // Only forward/back input counts as a held direction. DashAndCollisionManager
                // reads this to decide whether the dash may drive the car on its own.
                directionalKeyDown = movementForward == 0 ? false : true;
            }

            else if (context.canceled){
                movementX = 0;
                // During a normal dash the forward input is kept so the car keeps moving. Under
                // the power-up it is cleared anyway.
                if ((!GetComponent<DashAndCollisionManager>().isDashing) || superPowerUp)
                    movementForward = 0;
                directionalKeyDown = false;
            }
        }
        
    }

    private void FixedUpdate()
    {
        Vector3 rot = transform.rotation.eulerAngles;

        // Steering moves the yaw target by up to rotateFactor (5) degrees per step. Lerp uses
        // fixedDeltaTime × rotateSpeed, so with a 0.02 s step it is 0.02 × 50 = 1 and the car
        // reaches the target in that step.
        rot.y += movementX * rotateFactor;

        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(rot), Time.fixedDeltaTime * rotateSpeed);
        
        // Normalizing keeps only the direction, so a half-pushed stick drives as hard as a full
        // one, and negative input reverses it.
        Vector3 movement = (movementForward * transform.forward).normalized;
        
        // In the air the vertical part of the drive is dropped, so driving pushes only
        // horizontally.
        if ((!IsGrounded()))
            movement.y = 0;
            

        // The jump term is movementUp × mass × jumpSpeed. For example, 5 × 1 × 300 = 1500 upward,
        // applied once because movementUp is cleared right after.
        rb.AddForce(currentAcceleration * movement + new Vector3(0, movementUp * (rb.mass) * jumpSpeed, 0));

        movementUp = 0; 
        
        
        // Above the cap, a force proportional to the excess speed pulls back. With cap 10, speed
        // 12, mass 1 and speedFactor 10, it is 2 × 0.2 × 10 = 4 against the motion.
        if(rb.velocity.magnitude >= maxAcceleration){
            rb.AddForce(-rb.velocity.normalized * ((rb.velocity.magnitude - maxAcceleration) * 0.2f * rb.mass* speedFactor) );   
        }

        // With no forward input, horizontal velocity is damped by 0.4 × mass × speedFactor per
        // unit of speed. Vertical speed is left alone.
        if(movementForward == 0){
             if((rb.velocity.magnitude > 0) ){
                rb.AddForce(-new Vector3(rb.velocity.x, 0, rb.velocity.z) * (0.4f * rb.mass * speedFactor) );
            }
        }
        
                

    }

    private bool IsGrounded()
    {
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.1f );
    }

    private void OnTriggerEnter(Collider other) {
        // While a power-up is already running, a touched pickup is neither collected nor
        // destroyed.
        if(other.gameObject.CompareTag("SuperPowerUp") && !superPowerUp){    
           superPowerUp = true;
           StartCoroutine(SuperPowerUp());
           Destroy(other.gameObject);
           // Clearing this static flag lets GameControl spawn the next pickup.
           GameControl.superPowerUpExist = false;
           AudioSource.PlayClipAtPoint(powerupSound, topCam.transform.position);
        }
            
    }

    private IEnumerator SuperPowerUp(){
        // start effect..
        DashIndicator.color = powerUpIndicator;
        // Counts ten seconds of scaled time one frame at a time, so it pauses while timeScale is
        // 0.
        float timeRemaining = 10;
        while(timeRemaining >= 0){
            timeRemaining -= Time.deltaTime;
            yield return null;
        }
        
        DashIndicator.color = dashIndicatoriginal;
        superPowerUp = false;
        // Ends the dash forced on by DashEnergyManager during the power-up, and restores the
        // walking force and speed cap that move input set to dash values meanwhile.
        GetComponent<DashAndCollisionManager>().isDashing = false;
        currentAcceleration = rb.mass * (speedFactor);
        maxAcceleration = maxWalkAcceleration;
    }
    
}
