/*
 * Shows a crown over the player with the higher score. Every frame it compares the two
 * PlayerScoreDisplayer scores, moves the image's anchored position to that player's preset spot,
 * and hides the image on a tie.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

public class CrownDisplayer : MonoBehaviour
{
    public PlayerScoreDisplayer player1Score;
    public PlayerScoreDisplayer player2Score;
    public Vector2 pos4Player1;
    public Vector2 pos4Player2;
    private UnityEngine.UI.Image crownImage;
    void Start()
    {
        crownImage = GetComponent<UnityEngine.UI.Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (player1Score.GetScore() == player2Score.GetScore())
        {
            crownImage.enabled = false;
            return;
        }
        // For example, scores 12 and 7 select pos4Player1, while 7 and 12 select pos4Player2.
        crownImage.rectTransform.anchoredPosition = player1Score.GetScore() > player2Score.GetScore() ? pos4Player1 : pos4Player2;
        crownImage.enabled = true;
    }
}
