/*
 * Animates a floating text object. It drifts up at 2 units per second toward a point 10 units
 * above its start, shrinks toward zero scale over 0.75 seconds when scaleChange is on, and
 * destroys itself after 0.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatingTextHandler : MonoBehaviour
{

    public bool scaleChange = true;
    Vector3 originalPos;
    void Start()
    {
        StartCoroutine(SelfDestruct(0.5f));
        // The flag is read in Start rather than Awake, so a caller can switch it off right after
        // Instantiate.
        if(scaleChange)
            StartCoroutine(ScaleToTargetCoroutine(Vector3.zero, 0.75f));
        originalPos = transform.position;
    }

     private void Update() {
        transform.position = Vector3.MoveTowards(transform.position, originalPos + Vector3.up * 10, 2f * Time.deltaTime);    
    }

    private IEnumerator SelfDestruct(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }

    private IEnumerator ScaleToTargetCoroutine(Vector3 targetScale, float duration){
        var startScale = transform.localScale;
        var timer = 0f;
        while (timer < duration){
            timer += Time.deltaTime;

            var t = timer/duration;
            // Smootherstep, 6t⁵ − 15t⁴ + 10t³, eases in and out: t = 0.5 gives 0.5, and t = 0.25
            // gives about 0.104.
            t = t * t * t * (t * (6*t -15) + 10);

            transform.localScale = Vector3.Lerp(startScale, targetScale, t);

            yield return null;  // wait for next frame
        }
        yield return null;

    }

}
