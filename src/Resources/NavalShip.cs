/*
 * Steers an enemy ship around the planet toward the player. Start finds the planet and player and
 * gives every weapon the player as its target. Each physics step then picks a side, turns the
 * ship's local down toward the planet, and pushes it with an impulse along its up axis.
 */
using UnityEngine;

public class NavalShip : MonoBehaviour {

	Transform player;
	Transform planet;
	public Transform[] weapons;
	public float speed;
	public bool right;
	public float rotateSpeed = 1;
	// Use this for initialization
	void Start () {
		planet = GameObject.Find("Planet01").transform;
		player = GameObject.Find("Player").transform;
		for(var x = 0; x < weapons.Length; x++){
			weapons[x].GetComponent<EnemyWeapon>().target = player;
		}
	}

	void FixedUpdate (){
		DetectPlayer();
		Rotate();
		if(right){
		this.GetComponent<Rigidbody>().AddForce(-transform.up * speed, ForceMode.Impulse);
		}else{
		this.GetComponent<Rigidbody>().AddForce(transform.up * speed, ForceMode.Impulse);
		}
	}
	
	void Rotate(){
            Vector3 diff = planet.position - transform.position;
            float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            angle += 90;
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), rotateSpeed);
}

	void DetectPlayer(){
		Vector3 dir = transform.TransformDirection(Vector3.right);
		Vector3 toPlayer = player.position - transform.position;
		// A positive dot means the player lies toward the ship's local right; a dot of exactly
		// zero also counts as right.
		float dot = Vector3.Dot(dir, toPlayer);
		
		if(dot < 0){
			right = false;
		}else{
			right = true;
		}
	}
}
