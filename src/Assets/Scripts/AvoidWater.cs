/*
 * Pushes the body away from the planet centre, with force scaled by its mass and by power, while
 * it is closer than 4550 minus height.
 */
using UnityEngine;

public class AvoidWater : MonoBehaviour
{
    public Transform planet;
    public float power;
    public float height;

    // Use this for initialization
    void Start()
    {
        planet = GameObject.Find("Planet01").transform;
    }

    void FixedUpdate()
    {
        // This is negative inside that radius; for example, a height of 50 triggers the push below
        // 4500 units from the centre.
        float distance = Vector3.Distance(transform.position, planet.position) - 4550 + height;
        print(distance);
        if (distance < 0)
        {
            Vector3 direction = transform.position - planet.position;
            GetComponent<Rigidbody>().AddForce(direction.normalized * GetComponent<Rigidbody>().mass * power);
        }
    }
}
