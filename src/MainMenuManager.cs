using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Button handlers that switch scenes by name; the names must match scenes in the build settings.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayGame()
    {
        SceneManager.LoadScene("MapSelect");
    }

    public void PlayTutorial()
    {
        SceneManager.LoadScene("Level T");
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Builds names like "Level 2" from the button's integer argument.
    /// </summary>
    public void LoadMap(int num)
    {
        SceneManager.LoadScene("Level " + num);
    }

    public void Return()
    {
        SceneManager.LoadScene("Menu");
    }
    
}
