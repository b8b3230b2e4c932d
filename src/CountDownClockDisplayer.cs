using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

public class CountDownClockDisplayer : MonoBehaviour
{
    public GameControl gameControl;
    private TextMeshProUGUI countDownText;
    private GameObject[] players;

    // Start is called before the first frame update
    void Start()
    {
        countDownText = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        // Adds one so the clock reads 1:00 for 59.x seconds left and 0:01 until the timer reaches
        // zero, e.g. 59.4 shows 1:00.
        float time = gameControl.timeRemaining + 1;
        float minutes = Mathf.FloorToInt(time / 60f);
        float seconds = Mathf.FloorToInt(time % 60f);

        countDownText.text = string.Format("{0}:{1:00}", minutes, seconds);
    }
}
