/*
 * Runs the tutorial's closing phase, and Escape returns to the "Menu" scene at any time. Once
 * Tutorial2 sets lastPhase, it opens the power-up wall, shows the prompt and hides the bouncers.
 * When the combined score exceeds 500, the end prompt replaces the prompt.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

public class TutorialManager : MonoBehaviour
{
    public GameObject wallToPowerUp;
    public GameObject bouncers;
    public GameObject endPrompt;
    public GameObject prompt;
    public PlayerScoreDisplayer player1Score;
    public PlayerScoreDisplayer player2Score;
    public bool lastPhase;

    // Start is called before the first frame update
    void Start()
    {
        endPrompt.SetActive(false);
        prompt.SetActive(false);
        // Time.timeScale is global and persists across scene loads, so it is reset to normal speed
        // here.
        Time.timeScale = 1f;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("Menu");
        }
        // The wall's activeSelf check makes this block run only once.
        if (lastPhase && wallToPowerUp.activeSelf) {
            wallToPowerUp.SetActive(false);
            prompt.SetActive(true);
            bouncers.SetActive(false);
        }
        // This check runs again every frame past the threshold, re-applying the same states.
        if (lastPhase && player1Score.GetScore() + player2Score.GetScore() > 500) {
            endPrompt.SetActive(true);
            prompt.SetActive(false);
        }
    }
}
