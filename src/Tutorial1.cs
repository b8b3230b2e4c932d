using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// First tutorial stage; it ends when both players score above 10.
/// </summary>
public class Tutorial1 : MonoBehaviour
{
    public GameObject prompt;
    public PlayerScoreDisplayer player1Score;
    public PlayerScoreDisplayer player2Score;
    private bool begins;

    // Start is called before the first frame update
    void Start()
    {
        prompt.SetActive(true);
        begins = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (begins && player1Score.GetScore() > 10 && player2Score.GetScore() > 10) {
            prompt.SetActive(false);
            begins = false;
            GetComponent<Tutorial2>().tutorialBegins = true;
        }
    }
}
