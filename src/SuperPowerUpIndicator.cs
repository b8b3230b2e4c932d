/*
 * Points an edge-of-screen arrow at the object tagged "SuperPowerUp" while one exists. Each frame
 * it looks the tag up, shows the indicator, and then passes the bearing from GetAngle to
 * PlaceSprite. GetAngle measures from this object's own position and Y rotation and clamps to ±135
 * degrees, and PlaceSprite places the arrow on the left, top or right edge. Only the arrow's
 * position is set, not its rotation. When no tagged object is found, the indicator is deactivated.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

public class SuperPowerUpIndicator : MonoBehaviour
{
    public UnityEngine.UI.Image arrow;
    private Rect cameraViewportSize;
    private Vector3 screenPos;
    private Vector2 onScreenPos;
    private float max;

    public Transform superPowerUpTrans;
    public GameObject superPowerUpIndicator;
    public float offset;


    void Start()
    {
        cameraViewportSize = GetComponent<Camera>().pixelRect;
    }

    // Update is called once per frame
    void Update()
    {
        // FindGameObjectWithTag searches the scene and only returns active objects. The lookup
        // runs twice per frame.
        if (GameObject.FindGameObjectWithTag("SuperPowerUp") != null)
        {
            // The activeSelf check skips the SetActive call when the indicator is already showing.
            if (!superPowerUpIndicator.activeSelf)
            {
                superPowerUpIndicator.SetActive(true);
            }
            // The field is overwritten every frame, so any value assigned in the inspector is
            // replaced.
            superPowerUpTrans = GameObject.FindGameObjectWithTag("SuperPowerUp").transform;
            PlaceSprite(GetAngle(superPowerUpTrans));
        } else {
            superPowerUpIndicator.SetActive(false);
        }
    }

    private float GetAngle(Transform target)
    {
        float angle;
        // calculate the power up sprite's angel with atan()
        float dx = target.position.x - transform.position.x;
        float dz = target.position.z - transform.position.z;
        // Atan covers only -90..90, and the dz < 0 branch extends it to the back half. For
        // example, dx = -1 and dz = -1 gives 45 - 180 = -135.
        angle = Mathf.Atan(dx / dz) * 180 / Mathf.PI;
        if (dz < 0)
        {
            if (dx >= 0)
            {
                angle += 180;
            }
            else
            {
                angle -= 180;
            }
        }
        float playerAngle = transform.eulerAngles.y;
        // normalize it
        if (playerAngle > 180)
        {
            // Maps Euler Y from 0..360 into -180..180 so that it can be subtracted from the
            // bearing.
            playerAngle -= 360;
        }
        angle -= playerAngle;
        // A single wrap returns the difference to -180..180. For example, -170 minus 170 gives
        // -340, which becomes 20.
        if (angle < -180)
        {
            angle += 360;
        }
        else if (angle > 180)
        {
            angle -= 360;
        }
        // clamp the angle to prevent over flipping
        angle = Mathf.Clamp(angle, -135, 135);
        return angle;
    }

    private void PlaceSprite(float angle)
    {
        RectTransform imgTranform = arrow.GetComponent<RectTransform>();
        float imgW = imgTranform.sizeDelta.x / 2;
        float imgH = imgTranform.sizeDelta.y / 2;
        float w = (cameraViewportSize.xMax - cameraViewportSize.xMin) / 2;
        float h = (cameraViewportSize.yMax - cameraViewportSize.yMin) / 2;
        float posX = 0;
        float posY = 0;

        // The edges are the left below -45, the top up to 45 and the right beyond that, with frac
        // running 0..1 along each edge. For example, angle 90 gives frac 0.5 on the right edge, so
        // posX is w - imgW and posY is 0.
        if (angle < -45)
        {
            posX = -w + imgW;
            float frac = (angle + 45) / -90;
            posY = Mathf.Lerp(h, -h, frac);
            float offsetY = Mathf.Lerp(-imgH, imgH, frac);
            posY += offsetY;
        }
        else if (angle < 45)
        {
            posY = h - imgH;
            float frac = (angle + 45) / 90;
            posX = Mathf.Lerp(-w, w, frac);
            float offsetX = Mathf.Lerp(imgW, -imgW, frac);
            posX += offsetX;
        }
        else
        {
            posX = w - imgW;
            float frac = (angle - 45) / 90;
            posY = Mathf.Lerp(h, -h, frac);
            float offsetY = Mathf.Lerp(-imgH, imgH, frac);
            posY += offsetY;
        }

        // posX and posY span ±w and ±h, so they are measured from the screen centre.
        imgTranform.anchoredPosition = new Vector3(posX, posY, 0);
    }
}
