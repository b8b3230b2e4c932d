/*
 * Plays the horn clip at the top camera's position once each time the bound input action starts.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class HornManager : MonoBehaviour
{
    
    public AudioClip horn;
    public Camera topCam;

    public void Horn(InputAction.CallbackContext context){
        if (context.started){
            AudioSource.PlayClipAtPoint(horn, topCam.transform.position);
        }
    }
}
