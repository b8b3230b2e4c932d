/*
 * Shows the pre-match countdown from GameControl.startTimeRemains in whole seconds. Once the time
 * runs out it hides the text and switches itself off.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

public class StartCountDownHandler : MonoBehaviour
{
    public GameControl gameControl;
    private TextMeshProUGUI countDownText;

    void Start()
    {
        countDownText = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        if (gameControl.startTimeRemains > 0)
        {
            // Display count down
            float seconds = Mathf.FloorToInt(gameControl.startTimeRemains % 60f);

            // Flooring then adding 1 rounds up, so 2.3 seconds shows 3 and 0.4 shows 1. The
            // display never reads 0.
            countDownText.text=string.Format("{0}", seconds + 1);
        } else {
            // Disabling this component stops Update, so the text stays hidden afterward.
            GetComponent<TextMeshProUGUI>().enabled = false;
            enabled = false;
        }
        
    }
}
