using UnityEngine;

public class Lookat : MonoBehaviour
{

    public Transform target;
    // Update is called once per frame
    void Update()
    {
        if (target)
            transform.LookAt(transform.position + target.rotation * Vector3.forward, target.rotation * Vector3.up);
    }
}
