/*
 * Keeps a missile in the z = 0 plane, pulls and turns it toward the planet, points its EnemyWeapon
 * at the player, and destroys it once it is more than 3000 units from the player.
 */
using UnityEngine;

public class MobileMissileLauncher : MonoBehaviour {
	
	Transform player;
	Transform planet;
	public float gravity= -2.0f;
	public float turnPower;
	// Use this for initialization
	void Start () {
		player = GameObject.Find("Player").transform;
		planet = GameObject.Find("Planet01").transform;
		this.GetComponent<EnemyWeapon>().target = player;
	}

	void FixedUpdate () {
	Vector3 temppos = transform.position;
	temppos.z = 0;
	transform.position = temppos;

	float dist = Vector3.Distance(player.position, transform.position);
	if(dist > 3000){
		Destroy(this.gameObject);
	}

	Vector3 gravDir = transform.position - planet.position; // direction away from planet.
	// gravDir points away from the planet, so the negative gravity pushes toward it. Scaling by
	// mass makes the velocity change per step the same for any mass.
	this.GetComponent<Rigidbody>().AddForce(gravDir.normalized * gravity * this.GetComponent<Rigidbody>().mass, ForceMode.Impulse);
	// turnPower is the Slerp fraction per physics step: 0 never turns and 1 faces the planet at
	// once.
	this.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(-gravDir), turnPower);
	}
}
