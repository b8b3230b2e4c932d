/*
 * Spawns the collision effect prefab near the first contact point. It fires when a dashing car
 * hits a player or bouncer, or on any hit during the power-up.
 */
using UnityEngine;

public class ExplodeEffectHandler : MonoBehaviour
{
    public float effectHeight;
    public GameObject collisionPrefab;

    private void OnCollisionEnter(Collision collision) {

        if(GetComponent<DashAndCollisionManager>().isDashing && (collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("Bouncer"))
           || GetComponent<CarController>().superPowerUp){
            GameObject newEffect = Instantiate(collisionPrefab);
            // The offset is -1 + (d - 10)/d for dash value d: it is -1 at 10, -0.5 at 20, and
            // nears 0 as d grows.
            effectHeight = -1 + (GetComponent<CarController>().maxDashAcceleration - 10) / GetComponent<CarController>().maxDashAcceleration;
            newEffect.transform.position = collision.GetContact(0).point + Vector3.up * effectHeight;
        }
    }
}
