/*
 * Pulls the body toward the object named Planet01 with force gravity times mass, so every mass
 * accelerates alike.
 */
using UnityEngine;

public class Gravity : MonoBehaviour
{	
    public float gravity=3;
    Transform planet;

    void Start()
    {
        planet = GameObject.Find("Planet01").transform;
    }

    void FixedUpdate()
    {
       GetComponent<Rigidbody>().AddForce((transform.position - planet.position).normalized*-gravity*GetComponent<Rigidbody>().mass, ForceMode.Force);
    }
}
