/*
 * Drives a homing rocket that launches at a third of its power and, after one second, returns to
 * full power, drops its parent and starts turning toward the target. Each physics step flattens it
 * to z = 0 and thrusts it along its local left. Hitting the player or any object other than a
 * rocket or its parent, receiving ApplyDamage, or running out its timer starts DestroySelf.
 * DestroySelf plays the blast and removes the object a second later.
 */
using UnityEngine;
using System.Collections;

public class Rocket : MonoBehaviour {
public AudioClip LaunchSFX;
public AudioClip ExplSFX;
public Transform parent;
public Transform target;
public GameObject explosionEffect;

private bool canRotate;
public bool predictMovement;
public float rotationSpeed;
public float damage;
private float oldPower;
public float timer = 4;
public float power = 100;
void Start () {
	AudioSource.PlayClipAtPoint(LaunchSFX, transform.position, SoundManager.SFXVolume);
			
	StartCoroutine("targetAfterSec");
	StartCoroutine("timerUp");
	oldPower = power;
	// For example, a power of 100 gives 33.3 for the first second, and oldPower keeps 100 for the
	// restore.
	power = power / 3;
	}
	IEnumerator targetAfterSec () {
		yield return new WaitForSeconds(1);
		power = oldPower;
		parent = null;
		canRotate = true;
	}


	void FixedUpdate () {
	Vector3 temppos = transform.position;
	temppos.z = 0;
	transform.position = temppos;

	if(canRotate){
		RotateTowardsPlayer();
	}
	this.GetComponent<Rigidbody>().AddRelativeForce(Vector3.left * power);
}
	private void RotateTowardsPlayer()
    {
	        Vector3 diff = Vector3.zero;
	        if(predictMovement && target.GetComponent<Rigidbody>()){
        	// Leads the target by its velocity times its drag; this runs only when the target has
        	// a Rigidbody.
        	diff = (target.position + target.GetComponent<Rigidbody>().velocity * target.GetComponent<Rigidbody>().drag) - transform.position;
	        }else{
	        diff = target.position - transform.position;
        	}
            float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            // Thrust points along local left, and adding 180 turns that left side toward the
            // target.
            angle += 180;
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), rotationSpeed);
    }

    void OnCollisionEnter (Collision col) {
		string hitTag = col.collider.tag;
		if(hitTag == "Player"){
		col.collider.SendMessage("ApplyDamage", damage);
		
		StartCoroutine("DestroySelf");
		}else if (hitTag == "Rocket" || parent == col.transform) {
		}else{
		col.collider.SendMessage("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
		StartCoroutine("DestroySelf");
	}}
	void ApplyDamage () {	
		StartCoroutine("DestroySelf");
	}
	 IEnumerator DestroySelf() {	
		AudioSource.PlayClipAtPoint(ExplSFX, transform.position, SoundManager.SFXVolume);
		Instantiate(explosionEffect, transform.position, transform.rotation);
		var smoke = transform.Find("Smoke");
		smoke.GetComponent<ParticleSystem>().emissionRate = 0;
		Destroy(transform.Find("Cube").gameObject);
		Destroy(GetComponent<Rocket>());
		Destroy(GetComponent<Rigidbody>());
		Destroy(GetComponent<Collider>());
		Destroy(GetComponent<Collider>());
		Destroy(gameObject, 1);
		yield break;
	}
	IEnumerator timerUp () {
		yield return new WaitForSeconds(timer);
		StartCoroutine("DestroySelf");
	}
}
