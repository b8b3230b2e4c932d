/*
 * A short-lived object that ignores collisions with the nearest "Player"-tagged object from Start
 * on. It deactivates itself once duration seconds have passed.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using TMPro;

public class TempBouncer : MonoBehaviour
{
    public float duration = 5f;
    public float interval = 0.1f;
    private float currentTime;
    private Rigidbody rb;
    private GameObject creator;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // The closest Player at spawn time is taken as this object's creator.
        creator = FindCreator("Player");
        Physics.IgnoreCollision(creator.GetComponent<Collider>(), GetComponent<Collider>());
    }


    /// <summary>
    /// Scans every tagged object comparing squared distances, which avoids square roots. Only a
    /// strictly closer object replaces the current pick, so ties keep the earlier one, and the
    /// result is null when nothing has the tag.
    /// </summary>
    public GameObject FindCreator(string targetTag)
    {
        GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag(targetTag);
        GameObject closestBouncer = null;
        float closestDistanceSqr = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject bouncer in taggedObjects)
        {
            Vector3 directionToBouncer = bouncer.transform.position - position;
            float dSqrToBouncer = directionToBouncer.sqrMagnitude;
            if (dSqrToBouncer < closestDistanceSqr)
            {
                closestDistanceSqr = dSqrToBouncer;
                closestBouncer = bouncer;
            }
        }

        return closestBouncer;
    }


    void Update()
    {
        // Uses scaled frame time, so the timer freezes while Time.timeScale is 0. The object is
        // deactivated rather than destroyed.
        currentTime += Time.deltaTime;
        if (currentTime >= duration)
        {
            gameObject.SetActive(false);
        }
    }
}
