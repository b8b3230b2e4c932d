/*
 * Keeps one music player alive across scene loads. The first instance survives loads and starts
 * the drum track, and any later instance destroys its own object. After each load, the track stops
 * if no object tagged MusicDisplay exists, and restarts if one exists while it is silent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicDisplay : MonoBehaviour
{
    private static MusicDisplay Player_Instance;
    public AudioSource _Audio__Drums_Only;
    void Start()
    {
        if (Player_Instance == null)
        {
            Debug.Log("MusicPlayer: Start: Initial Music Player: Dont Destroy");
            // Passing the component keeps its whole GameObject alive across loads.
            DontDestroyOnLoad(this);
            Player_Instance = this; 
            
            // Only the surviving instance subscribes, so each load is handled once.
            SceneManager.sceneLoaded += OnSceneLoaded;

            _Audio__Drums_Only.Play();
        }
        else
        {
            Debug.Log("MusicPlayer: Start: NOT Initial Music Player: Destroy");
            Destroy(gameObject);
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode load_scene_mode)
    {   
        if (GameObject.FindGameObjectWithTag("MusicDisplay") == null)
        {
            //------------------------------------------------
            // OUR SCENE DOESN'T HAVE A MUSIC PLAYING... 
            //------------------------------------------------
            _Audio__Drums_Only.Stop();
        }
        else
        {
            if (!_Audio__Drums_Only.isPlaying)
            {
                _Audio__Drums_Only.Play();  
            }
        }
    }
}
