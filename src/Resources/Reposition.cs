/*
 * Snaps an object onto the World-tagged object's surface by linecasting toward its centre on the
 * masked layers; a first hit on anything else can destroy it, and no hit leaves it in place.
 */
using UnityEngine;

public class Reposition : MonoBehaviour {
	private Transform world;
	public bool destroyIfNotHitWorld = true;
	public LayerMask mask;
	// Use this for initialization
	void Start () {
		world = GameObject.FindGameObjectWithTag("World").transform;
		RaycastHit hit;

		if( Physics.Linecast( transform.position, world.position, out hit, mask ) ) 
		{ 
			if(hit.collider.tag == "World"){
			transform.position = hit.point;
			}else{
				if(destroyIfNotHitWorld){
				Destroy(gameObject);
				}
			}
		}
	}
}
