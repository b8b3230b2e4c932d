/*
 * Keeps a radial dash-energy image over a player. Each frame it projects lookAt plus offset
 * through playerCam into screen space, and it sets the fill to dashEnergy over maxEnergy from the
 * linked DashAndCollisionManager.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

public class PlayerDashEnergyDisplayer : MonoBehaviour
{
    [Header("Tweaks")]
    public Transform lookAt;
    public Vector3 offset;
    public Camera playerCam;

    private UnityEngine.UI.Image dashEnergyCircle;

    public DashAndCollisionManager playerDashManager;

    void Start()
    {
        dashEnergyCircle = GetComponent<UnityEngine.UI.Image>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = playerCam.WorldToScreenPoint(lookAt.position + offset); 
        if (transform.position != pos)
        {
            transform.position = pos;
        }

        dashEnergyCircle.fillAmount = playerDashManager.dashEnergy / playerDashManager.maxEnergy;
    }
}
