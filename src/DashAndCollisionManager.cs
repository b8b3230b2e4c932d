/*
 * Runs dashing, tile painting and scoring for one car, working through its CarController fields.
 * OnDash switches the car into dash force and dash cap while energy lasts. DashEnergyManager
 * drains energy during a dash, refills it otherwise and ends the dash at zero, while SetFOV widens
 * the camera view during a dash. When a dashing car hits a bounce-capable object, or anything
 * during the power-up, OnCollisionEnter recolours ColorGrid tiles near the contact, adds them to
 * the score manager and shows the gain as floating text. During the power-up, Update also paints
 * the tiles right under the car every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;


public class DashAndCollisionManager : MonoBehaviour
{
    CarController carControl;
    PlayerInput playerInput;
    InputAction dashAction;

    public float dashIncrementSpeed = 0.1f;
    
    public bool isDashing;

    public Material dashColor;

    public Material opponentColor;

    public Camera playerCam;

    Rigidbody rb;

    public float dashEnergy;
    public float maxEnergy;

    public PlayerScoreDisplayer scoreManager;

    public Image dashSpeedBar;

    public GameObject floatingTextPrefab;

    public GameObject floatingText_variantPrefab;

    public AudioClip bounceSound;

    public Camera TopCam;
    private Transform camOriginTransform;

    bool dashPressed;

    public ParticleSystem smokeEffect;

    public float speedLimit;

    public float dashLimit;
    // Start is called before the first frame update
    void Start()
    {
        carControl = GetComponent<CarController>();
        playerInput = GetComponent<PlayerInput>();
        rb = GetComponent<Rigidbody>();
        dashAction = playerInput.currentActionMap.FindAction("Dash");
        // Energy drains at one unit per second, so a full bar of 1.5 gives 1.5 seconds of dashing
        // in scaled time.
        dashEnergy = 1.5f;
        maxEnergy = 1.5f;
        dashSpeedBar.fillAmount = 0;
        // Both coroutines loop for as long as this component runs.
        StartCoroutine(DashEnergyManager());
        StartCoroutine(SetFOV());
        smokeEffect.Stop();
    }

    // Update is called once per frame
    void Update()
    {
        if (!camOriginTransform)
            camOriginTransform = playerCam.transform;
        
        // Holding dash with no forward/back key held drives the car forward. Releasing dash with
        // no key held stops that drive.
        if(dashPressed && !(carControl.directionalKeyDown)){
            carControl.movementForward = 1;
        }
        else if(!dashPressed && (!(carControl.directionalKeyDown)) && carControl.movementForward != 0 ){
            carControl.movementForward = 0;
        }
        
        if(carControl.superPowerUp){
            
            int prevScore = scoreManager.GetScore();

            smokeEffect.Play();

            // The range argument is squared, so 0.25 means a radius of 0.5 around the car.
            var near = FindTargetsWithinRange("ColorGrid", transform.position, 0.25f);

            foreach(var tile in near){
                var m = tile.GetComponent<MeshRenderer>();
                // A tile in opponentColor counts as taken from the opponent. Any tile not already
                // in dashColor counts as newly painted, so repainting this car's own tiles adds
                // nothing.
                scoreManager.coveredArea += ((m.sharedMaterial == opponentColor) ? 1 : 0);
                scoreManager.paintedArea += ((m.sharedMaterial == dashColor)? 0 : 1);
                m.material = dashColor;
            }

            // The score appears only when it changed, and at the smaller size 6.
            if(scoreManager.GetScore() - prevScore != 0){
                ShowScore(scoreManager.GetScore() - prevScore, transform.position, 6);
            }
        }
        else if(!isDashing && smokeEffect.isEmitting){
            smokeEffect.Stop();
        }
            
    }

    public void OnDash(InputAction.CallbackContext context)
    {
        if(context.action == dashAction){
            if(context.performed){
                // A dash may start at exactly zero energy. DashEnergyManager then ends it on its
                // next frame, because it stops dashes at zero or below.
                if (carControl.superPowerUp || dashEnergy >= 0){
                    dashPressed = true;
                    smokeEffect.Play();
                    isDashing = true;
                    carControl.currentAcceleration = carControl.rb.mass * (carControl.speedFactor + carControl.dashFactor);
                    carControl.maxAcceleration = carControl.maxDashAcceleration;
                }
            }
            else if(context.canceled){
                dashPressed = false;
                // Releasing the button restores walking force and cap even if energy remains.
                StopDashing();
            }
        }
    }

    private void OnCollisionEnter(Collision collision) {
        // The score is read first so that any gain from painting can be shown once, at the end.
        var prevScore = scoreManager.GetScore();
        // Only bounce-capable objects trigger painting, except during the power-up, and then only
        // while dashing.
        if(collision.gameObject.GetComponent<CanBounce>() || carControl.superPowerUp)
        {
            if (isDashing){
                // Walls are skipped unless the power-up is on. Objects tagged
                // NoColorSpreadedEvenPowerUp are skipped even then.
                if( (collision.gameObject.CompareTag("Wall") && !carControl.superPowerUp) || collision.gameObject.CompareTag("NoColorSpreadedEvenPowerUp") ){
                    return;
                }

                AudioSource.PlayClipAtPoint(bounceSound, TopCam.transform.position);
                
                rb.velocity = Vector3.zero;

                var contact = collision.GetContact(0);
                
                var pos = contact.point;
                // The centre of the painted area is lowered half a unit below the contact point.
                pos.y -= 0.5f;

                // The paint radius grows with push force. With mass 1, speedFactor 10 and
                // dashFactor 0.5, the value 10.5 is used as a squared range, which gives a radius
                // of about 3.24.
                float range = TotallyAccurateForceRangeTranslator(collision); 
                
                var near = FindTargetsWithinRange("ColorGrid", pos, range);
                var ones = new List<GameObject>();

                if (collision.gameObject.CompareTag("Player")){
                    // Each car-to-car hit raises dashFactor by dashIncrementSpeed and speedFactor
                    // by 3 until each reaches its limit. The dash value is then recomputed, for
                    // example mass 1 × (13 + 0.6) = 13.6.
                    if (carControl.dashFactor < dashLimit)
                       carControl.dashFactor += dashIncrementSpeed;   // change the acceleration..
                    if (carControl.speedFactor < speedLimit)
                        carControl.speedFactor += 3;
                    carControl.maxDashAcceleration = carControl.rb.mass * (carControl.speedFactor + carControl.dashFactor);    
                    // The bar fills at 2% per unit of dash value: 13.6 gives 0.272, and 50 fills
                    // it.
                    dashSpeedBar.fillAmount = carControl.maxDashAcceleration * 2 / 100;
                    ShowText("Speed ↑↑↑", transform.position);

                    // When both cars are dashing, each takes only the in-range tiles closer to
                    // itself than to the other car, which splits the area. Otherwise this car
                    // takes every tile in range.
                    if (collision.gameObject.GetComponent<DashAndCollisionManager>().isDashing){
                        foreach(var one in near){
                            if ((one.transform.position - transform.position).magnitude < (one.transform.position - collision.gameObject.transform.position).magnitude){
                                ones.Add(one);
                            }                               
                        }
                    }
                    else
                    {
                        ones = near;
                    }
                         
                }
                else{
                    ones = near;
                }
                    

                foreach (var o in ones){
                    var m = o.GetComponent<MeshRenderer>();
                    scoreManager.coveredArea += ((m.sharedMaterial == opponentColor) ? 1 : 0);
                    scoreManager.paintedArea += ((m.sharedMaterial == dashColor)? 0 : 1);
                    m.material = dashColor;
                }
            }
        }
        // This runs for every collision. The text is placed at the first contact point at the
        // default size 12.
        if (scoreManager.GetScore() - prevScore != 0){
                var difference = scoreManager.GetScore() - prevScore;
                ShowScore(difference, collision.GetContact(0).point);
        }
        
    }

    /// <summary>
    /// Scans every object with the tag on each call. rangeSqr is compared against squared
    /// distances, so callers pass the radius squared.
    /// </summary>
    private List<GameObject> FindTargetsWithinRange(String targetTag, Vector3 position, float rangeSqr)
    {
        var allPainting = GameObject.FindGameObjectsWithTag(targetTag);
        var nearOnes = new List<GameObject>();
        foreach (var o in allPainting)
        {
            if ((o.transform.position - position).sqrMagnitude < rangeSqr)
            {
                nearOnes.Add(o);
            }
        }

        return nearOnes;
    }

    private float TotallyAccurateForceRangeTranslator(Collision collision){
        // Ignores the collision and returns mass × the current push force, which callers use as a
        // squared paint range.
        return rb.mass * carControl.currentAcceleration ;
    }

    /// <summary>
    /// Returns the tagged object nearest to the point, or null when no object has the tag.
    /// </summary>
    private GameObject FindClosestTargetFrom(String targetTag, Vector3 from){
       return GameObject.FindGameObjectsWithTag(targetTag) 
                .OrderBy(o => (o.transform.position - from).sqrMagnitude) 
                .FirstOrDefault(); 
    }

    private IEnumerator SetFOV(){
        // quick and crazy solution to dash FOV fluctuation... 
        while(true){
            if (isDashing){
                // While dashing, field of view rises one degree per frame toward 60 plus speed
                // (capped at 90), and focal length falls one per frame toward 50 minus speed
                // (floored at 20). Each snaps to its target once within one step of it or past it;
                // speed 12 gives targets 72 and 38.
                playerCam.fieldOfView = ((playerCam.fieldOfView + 1) >= Math.Min(90, 60 + rb.velocity.magnitude)) 
                    ? Math.Min(90, 60 + rb.velocity.magnitude) : playerCam.fieldOfView + 1f;
                playerCam.focalLength = ((playerCam.focalLength - 1) <= Math.Max(20, 50 - rb.velocity.magnitude))
                    ? Math.Max(20, 50 - rb.velocity.magnitude) : playerCam.focalLength - 1f;
                yield return null;
            }
            else{   // normal field of view..
                // When not dashing, both return toward 60 and 50 in steps of 5 per frame and snap
                // once within a step.
                playerCam.fieldOfView = ((playerCam.fieldOfView - 5) <= 60 )
                    ? 60 : playerCam.fieldOfView -5f;
                playerCam.focalLength = ((playerCam.focalLength + 5) >= 50)
                    ? 50 : playerCam.focalLength + 5f;
                yield return null;
            }
           
        }
        
        
    }

    /// <summary>
    /// Besides resetting force and cap, this also stops the forward drive unless a forward/back key
    /// is held.
    /// </summary>
    private void StopDashing()
    {
        carControl.currentAcceleration = carControl.rb.mass * (carControl.speedFactor);
        carControl.maxAcceleration = carControl.maxWalkAcceleration;
        isDashing = false;
        smokeEffect.Stop();
        if(!carControl.directionalKeyDown)
            carControl.movementForward = 0;
    }

    private IEnumerator DashEnergyManager(){
        while(true){
            // During the power-up, energy stays full and the dash flag is forced on every frame,
            // which OnCollisionEnter needs before it paints.
            if(carControl.superPowerUp){
                dashEnergy = maxEnergy;
                isDashing = true;
                yield return null;
            }
            else{
                if(isDashing){
                    // Energy drains and refills at one unit per second of scaled time. The refill
                    // is checked before adding, so it can end up to one frame's step above
                    // maxEnergy.
                    dashEnergy -= Time.deltaTime;
                }
                else{
                    if(dashEnergy < maxEnergy)
                        dashEnergy += Time.deltaTime; 
                }


                // This fires on every frame energy is at or below zero, even while not dashing,
                // until the refill lifts it above zero.
                if(dashEnergy <= 0){
                    StopDashing();  
                }

                yield return null;
            }
               
        }
    }

    private void ShowScore(int score, Vector3 pos, int size = 12)
    {
        if(floatingTextPrefab){
            GameObject newScoreText = Instantiate(floatingTextPrefab, pos, Quaternion.identity);
            newScoreText.GetComponent<TMPro.TextMeshPro>().text = score.ToString();
            // The font grows one point per ten points of score, capped at 20: a score of 35 at
            // size 12 gives 12 + 3 = 15.
            newScoreText.GetComponent<TMPro.TextMeshPro>().fontSize = Math.Min(20, size + score/10);
            // Lookat turns the text to face the same way as the player camera.
            newScoreText.GetComponent<Lookat>().target = playerCam.transform;
        }
    }

    private void ShowText(string text, Vector3 pos){
        if(floatingText_variantPrefab){
            // The text sits 1.5 units above pos. scaleChange is set before the handler's Start
            // runs, so this text does not shrink.
            GameObject newText = Instantiate(floatingText_variantPrefab, pos + Vector3.up * 1.5f, Quaternion.identity);
            newText.GetComponent<TMPro.TextMeshPro>().text = text;
            newText.GetComponent<FloatingTextHandler>().scaleChange = false;
            newText.GetComponent<Lookat>().target = playerCam.transform;
        }
    }
    
    
}
