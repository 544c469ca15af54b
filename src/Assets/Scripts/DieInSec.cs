/*
 * Removes this object after timer seconds, optionally dropping its collider sooner after colTimer.
 */
using UnityEngine;

public class DieInSec : MonoBehaviour {
	
    public float timer = 4;
    public float colTimer = 3;
    public bool disableCollider;

	void Start ()
    {
        Destroy(gameObject, timer);
        if(disableCollider)
        Destroy (GetComponent<Collider>(), colTimer);
	}
}
