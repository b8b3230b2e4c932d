/*
 * Keeps the camera orbiting the player's head. Each frame, Update aims the camera at the head and
 * rebuilds the offset. LateUpdate runs after every Update and places the camera at the head plus
 * that offset.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject player;

    public GameObject playerHead;

    private Vector3 offset;

    public float distance1;

    public float distance2;

    public float angle;

    // Start is called before the first frame update
    void Start()
    {
        // The first Update replaces this value before LateUpdate ever reads it.
        offset = transform.position - player.transform.position;

        distance1 = 0;

        distance2 = 6;

        angle = 0;
    }

    // LateUpdate is called once per frame
    void LateUpdate()
    {
        transform.position = playerHead.transform.position + offset;    
    }

    private void Update()
    {
        transform.LookAt(playerHead.transform);

        // This is a unit vector from the head back toward the camera, so scaling it by distance2
        // (6 after Start) sets the orbit radius.
        offset = -transform.forward;

        offset *= distance2;

        offset =  Quaternion.AngleAxis(angle, playerHead.transform.up) * offset;
    }
}
