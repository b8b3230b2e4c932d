/*
 * Points an on-screen arrow toward the opponent from the camera this component sits on. Each frame
 * GetAngle turns the opponent's XZ offset from selfTransform into a bearing relative to this
 * object's own Y rotation, clamped to ±135 degrees. PlaceSprite then slides the arrow along the
 * left, top or right screen edge for that bearing and rotates it to match. The camera's pixel rect
 * is read once in Start, so later size changes are not picked up.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

public class OpponentIndicator : MonoBehaviour
{
    public UnityEngine.UI.Image arrow;
    private Rect cameraViewportSize;
    private Vector3 screenPos;
    private Vector2 onScreenPos;
    private float max;

    public Transform opponentTrans;
    public Transform selfTransform;
    public float offset;


    void Start()
    {
        cameraViewportSize = GetComponent<Camera>().pixelRect;
    }

    // Update is called once per frame
    void Update()
    {
        PlaceSprite(GetAngle(opponentTrans));
    }

    private float GetAngle(Transform target)
    {
        float angle;
        // calculate the opponent sprite's angel with atan()
        float dx = target.position.x - selfTransform.position.x;
        float dz = target.position.z - selfTransform.position.z;
        // Atan alone only spans -90 to 90, with 0 along +z. The dz < 0 branch moves results into
        // the back half so the bearing covers -180 to 180; for example dx = 1, dz = -1 gives -45 +
        // 180 = 135.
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
            // Euler Y comes back in 0..360, so values above 180 are mapped down to match the
            // bearing's -180..180 range before subtracting.
            playerAngle -= 360;
        }
        angle -= playerAngle;
        // The subtraction can land anywhere in -360..360, and one wrap brings it back. For
        // example, a bearing of 170 with a yaw of -170 gives 340, which wraps to -20.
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

        // Coordinates are centred on the screen, with w and h as half sizes. Below -45 the arrow
        // rides the left edge, from -45 to 45 the top, and above that the right. frac runs 0..1
        // along the chosen edge and the image half-size keeps the arrow inside. For example, angle
        // 0 gives frac 0.5 and posX 0, and -135 gives frac 1 and posY -h + imgH.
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

        imgTranform.anchoredPosition = new Vector3(posX, posY, 0);
        // The Z rotation is negated so that a positive bearing, a target to the right, turns the
        // arrow clockwise.
        imgTranform.localRotation = Quaternion.Euler(0, 0, -angle);
    }
}
