/*
 * Spins the object about the vertical axis at 10 degrees per second.
 */
using UnityEngine;

public class Floating : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(new Vector3(0, 10, 0) * Time.deltaTime);
    }
}
