using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Slides the title toward targetPos by speed units per frame, then snaps it there.
/// </summary>
public class TitleHandler : MonoBehaviour
{
    public Vector3 targetPos;
    public float speed;
    private RectTransform rect;

    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
        StartCoroutine(ToPosition());
    }

    IEnumerator ToPosition()
    {
        // The loop ends once anchoredPosition, which the move changes, is within 0.1 of targetPos.
        while (((Vector3)rect.anchoredPosition - targetPos).magnitude > 0.1f)
        {
            // The step is per frame, not scaled by time, so the speed depends on the frame rate.
            rect.anchoredPosition = Vector3.MoveTowards(rect.anchoredPosition, targetPos, speed);
            yield return null;
        }
        rect.anchoredPosition = targetPos;
    }
}
