/*
 * Watches Screen.fullScreen each frame and, whenever it flips, re-applies 1920 by 1080 in the new
 * mode.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

public class SetResolution : MonoBehaviour {

    bool prevFullScreen;

    void Update() {
        // prevFullScreen starts false, so launching fullscreen triggers one call on the first
        // frame.
        if (Screen.fullScreen != prevFullScreen) {
            if (Screen.fullScreen) {
                Screen.SetResolution(1920, 1080, fullscreen: true);
            } else {
                Screen.SetResolution(1920, 1080, fullscreen: false);
            }
            prevFullScreen = Screen.fullScreen;
        }
    }
}
