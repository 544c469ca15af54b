/*
 * Orbits this object around origin about the z axis by speed degrees each physics step, optionally
 * starting from a random angle.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {

    public Transform origin;
    
    public float speed = 1f;
	public bool randomize;
	// Use this for initialization
	void Start () {
		if(randomize){
		transform.RotateAround(origin.position, Vector3.forward, Random.Range(0, 360));
		}
	}
	
	void FixedUpdate () {
        transform.RotateAround(origin.position, Vector3.forward, speed);
	}
}
