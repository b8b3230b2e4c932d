/*
 * Runs a timed match between the Player-tagged cars: a start countdown, the match clock, repeated
 * SuperPowerUp spawning, respawning of fallen cars, and the final result. Update returns early
 * before the countdown ends and after the match ends, so the clock and spawning run only during
 * play. CarController clears the static superPowerUpExist flag when a pickup is collected, which
 * makes the next Update spawn another. At zero the game freezes with timeScale 0 and compares each
 * car's painted tiles minus the tiles its opponent took.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro; 

public class GameControl : MonoBehaviour
{
    public float timeRemaining;
    public int timeDuration = 60;
    public float startTimeRemains = 3;
    public TextMeshProUGUI countDownText;

    private GameObject[] players;

    public PlayerScoreDisplayer player1ScoreManager;

    public PlayerScoreDisplayer player2ScoreManager;

    public TextMeshProUGUI gameEndText;

    private bool gameEnded;
    
    public static bool superPowerUpExist;

    public Camera topCamera;

    public GameObject middleBar;

    public float originalY;

    private Quaternion originalRotation;

    private Vector3[] originalPos;

    public Vector2 superPowerUpRange = new Vector2(3, 35);

    public Vector2 superPowerUpRestrictX;

    public Vector2 superPowerUpRestrictZ;

    public bool restrictedPowerUpArea;

    bool gameStarted;

    public GameObject[] indicators;
    // Start is called before the first frame update
    void Start()
    {
        gameEnded = false;
        gameEndText.enabled = false;
        superPowerUpExist = false;
        // These are five respawn points one unit above originalY, and a fallen car is sent to a
        // random one.
        originalPos = new Vector3[]{new Vector3(0, originalY + 1, 0), new Vector3(5, originalY + 1, 5), new Vector3(-5, originalY + 1, -5),
                                  new Vector3(7, originalY + 1, -7), new Vector3(-7, originalY + 1, 7)};
        // Players are gathered once here, so only cars present at Start are respawned or enabled.
        players = GameObject.FindGameObjectsWithTag("Player");
        timeRemaining = timeDuration;
        Time.timeScale = 1;
        originalRotation = this.transform.rotation;
        StartCoroutine(StartCountDown());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)){
            SceneManager.LoadScene("Menu");
        }
        foreach (var p in players){
            // A car more than 30 units below originalY is moved back, stopped and set upright.
            if (p.transform.position.y < originalY - 30){
                p.transform.position = originalPos[Random.Range(0, originalPos.Length)];
                p.GetComponent<Rigidbody>().velocity = Vector3.zero;
                p.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                // Keeps the car's heading but takes the x and z tilt from this object's rotation
                // at Start.
                p.transform.rotation = Quaternion.Euler(originalRotation.eulerAngles.x, p.transform.rotation.eulerAngles.y, originalRotation.eulerAngles.z);
            }
        }
        // After the match only Escape and R are handled, and R reloads the scene.
        if(gameEnded){
            
            if (Input.GetKeyDown(KeyCode.R)){
                gameEndText.enabled = false;
                gameEnded = false;
                // timeScale and the static flag are global and outlive a scene load, so both are
                // reset before reloading.
                Time.timeScale = 1;
                timeRemaining = 120;
                superPowerUpExist = false;
                topCamera.rect = new Rect(0.445f, 0.1f, 0.11f, 0.2f);
                middleBar.SetActive(true);
                foreach(var i in indicators){
                    i.SetActive(true);
                }
                topCamera.GetComponent<AudioSource>().volume = 1;
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);

            }
            return;
        }

        if (!gameStarted){
            return;
        }
        // The clock uses scaled time, so it stops whenever timeScale is 0.
        if(timeRemaining > 0){
            timeRemaining -= Time.deltaTime;
        }
        else{
            // timeScale 0 freezes physics and every deltaTime-based timer, including the power-up
            // countdown in CarController.
            Time.timeScale = 0;
            gameEnded = true;

            foreach(var i in indicators){
                i.SetActive(false);
            }

            Destroy(GameObject.FindGameObjectWithTag("SuperPowerUp"));

            topCamera.GetComponent<AudioSource>().volume = 0.25f;

            // COLOR AREA MINUS YOUR SCORE
            // COLOR, THE AREA MINUS OPPONENT'S SCORE
            int playerOneWinningDifference = player1ScoreManager.paintedArea - player2ScoreManager.coveredArea;
            int playerTwoWinningDifference = player2ScoreManager.paintedArea - player1ScoreManager.coveredArea;
            // Player 1 is reported as Red. Example: red painted 400 and blue took 50 of those,
            // giving 350; blue painted 300 and red took 20, giving 280; so red wins.
            if (playerOneWinningDifference == playerTwoWinningDifference){
                gameEndText.text = "Equal";
            }
            else{
                string winningColor = (playerOneWinningDifference > playerTwoWinningDifference) ? "Red": "Blue";
                gameEndText.text = winningColor + " car wins!\nPress ESC to Menu.";
            }
            
            topCamera.rect = new Rect(0.3f, 0.055f, 0.4f, 0.7f);
            gameEndText.enabled = true;
            middleBar.SetActive(false);
            return;
        }

        // Spawns a pickup from Resources whenever none exists. Both x and z are drawn from the
        // same range, which is 3 to 35 by default.
        if(!superPowerUpExist){
            var superPowerup = Instantiate(Resources.Load<GameObject>("SuperPowerUp"));

            Vector3 randomPos = new Vector3(Random.Range(superPowerUpRange.x, superPowerUpRange.y), 
                                            originalY + 0.3f,
                                            Random.Range(superPowerUpRange.x, superPowerUpRange.y));

            // Rerolls while the point lies strictly inside the excluded rectangle, so points on
            // its edges are accepted.
            if(restrictedPowerUpArea){
                while(randomPos.x > superPowerUpRestrictX.x && randomPos.x < superPowerUpRestrictX.y
                      && randomPos.z > superPowerUpRestrictZ.x && randomPos.z < superPowerUpRestrictZ.y){

                    randomPos = new Vector3(Random.Range(superPowerUpRange.x, superPowerUpRange.y), 
                                                originalY + 0.3f,
                                                Random.Range(superPowerUpRange.x, superPowerUpRange.y));
                }
            }  

            superPowerup.transform.position = randomPos; 
            
            superPowerUpExist = true;  
        }
    }

    /// <summary>
    /// When the countdown ends, this enables input, driving and dashing on each gathered car and
    /// lets Update run the clock.
    /// </summary>
    private IEnumerator StartCountDown(){
        while(startTimeRemains > 0){
            startTimeRemains -= Time.deltaTime;
            yield return null;
        }

        gameStarted = true;

        foreach (var p in players){
            p.GetComponent<PlayerInput>().enabled = true;
            p.GetComponent<CarController>().enabled = true;
            p.GetComponent<DashAndCollisionManager>().enabled = true;
        }
        
        yield return null;
    }

}
