/*
 * Keeps one player's score text current. The score is this player's paintedArea minus the linked
 * opponent's coveredArea, so two displayers normally reference each other.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

public class PlayerScoreDisplayer : MonoBehaviour
{
    public int paintedArea;
    public int coveredArea;
    private TextMeshProUGUI scoreText;
    public PlayerScoreDisplayer opponentScoreDisplayer;

    void Start()
    {
        scoreText = GetComponent<TextMeshProUGUI>();
        paintedArea = 0;
        coveredArea = 0;
    }

    // Update is called once per frame
    void Update()
    {
        scoreText.text = "Score: " + GetScore().ToString();
    }

    /// <summary>
    /// For example, painted 40 with the opponent's covered 15 gives 25. The result can go negative.
    /// </summary>
    public int GetScore()
    {
        return paintedArea - opponentScoreDisplayer.coveredArea;
    }
}
