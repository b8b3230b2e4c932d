/*
 * At start, sets the referenced Rigidbody's centre of mass to this object's local position.
 */
using UnityEngine;

public class MassCenter : MonoBehaviour
{

    public Rigidbody rb;
    void Start()
    {
        if(transform){
            rb.centerOfMass = transform.localPosition;
        }
    }
}
