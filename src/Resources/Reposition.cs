using UnityEngine;

public class Reposition : MonoBehaviour {
	private Transform world;
	public bool destroyIfNotHitWorld = true;
	public LayerMask mask;
	// Use this for initialization
	void Start () {
		world = GameObject.FindGameObjectWithTag("World").transform;
 		 var rayDirection = world.position;
        Vector3 rayStart = new Vector3( transform.position.x, transform.position.y, transform.position.z );
		RaycastHit hitPoint;

		if( Physics.Linecast( rayStart, rayDirection, out hitPoint, mask ) ) 
		{ 
			if(hitPoint.collider.tag == "World"){
			transform.position = hitPoint.point;
			}else{
				if(destroyIfNotHitWorld){
				Destroy(gameObject);
				}
			}
		}
	}
}
