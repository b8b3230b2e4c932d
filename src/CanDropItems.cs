/*
 * Spawns an unrotated copy of the item prefab at this object's position on each E press, but only
 * while generateTempBouncer is on.
 */
using UnityEngine;

public class CanDropItems : MonoBehaviour
{
    public bool generateTempBouncer = true;
    private float distToGround;
    public GameObject item;

    void Start()
    {
        distToGround = GetComponent<Collider>().bounds.extents.y;
    }

    private bool IsGrounded()
    {
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.1f );
    }


    void Update()
    {
        
        if(Input.GetKeyDown(KeyCode.E) && generateTempBouncer){
            Instantiate(item, transform.position, Quaternion.identity);
        }
    }
}
