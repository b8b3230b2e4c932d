/*
 * Second tutorial stage, idle until Tutorial1 sets tutorialBegins. It then shows its prompt,
 * removes the middle wall and blinks the flashingUIs every half second. When both cars'
 * maxDashAcceleration exceeds 14, it stops blinking, forces those objects visible, hides the
 * prompt and sets TutorialManager.lastPhase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

public class Tutorial2 : MonoBehaviour
{
    public GameObject prompt;
    public GameObject middleWall;
    public CarController player1Car;
    public CarController player2Car;
    public bool tutorialBegins;
    private Coroutine FlashingUI;
    public List<GameObject> flashingUIs;

    // Start is called before the first frame update
    void Start()
    {
        prompt.SetActive(false);
        tutorialBegins = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!tutorialBegins) {
            return;
        }
        // An inactive prompt marks the stage's first frame, so the blinking coroutine starts only
        // once.
        if (!prompt.activeSelf) {
            prompt.SetActive(true);
            middleWall.SetActive(false);
            FlashingUI = StartCoroutine(FlashUI());
        }
        prompt.SetActive(true);
        middleWall.SetActive(false);

        if (player1Car.maxDashAcceleration > 14 && player2Car.maxDashAcceleration > 14) {
            // Stopping mid-blink can leave objects hidden, so the loop below sets every one
            // active.
            StopCoroutine(FlashingUI);
            prompt.SetActive(false);
            tutorialBegins = false;
            GetComponent<TutorialManager>().lastPhase = true;
            foreach (GameObject obj in flashingUIs) {
                obj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Each object flips its own state, so objects that start in different states blink out of
    /// step.
    /// </summary>
    IEnumerator FlashUI() {
        while (true) {
            foreach (GameObject obj in flashingUIs) {
                obj.SetActive(!obj.activeSelf);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
