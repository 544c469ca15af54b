using System.Collections;
using UnityEngine;

public class EnemyFlameThrower : MonoBehaviour {

    public Transform target;
    public Transform weapon;
    private Transform flameThrower;

	public float damage = 1.0f;
	public float rotationSpeed = 1;

	//Useful if you don't want your units sniping eachother in the back!
	public bool mustFaceTarget = true;
	public AudioClip sfx;

	public float minDistance = 200.0f;
	public float sightAngle = 0.0f;

	private float oldEmmision;
	private bool canFire;
	private bool oldFire;

    void Start ()
    {
        // The weapon's first child must carry both a ParticleSystem and a ParticleColliderWeapon.
        flameThrower = weapon.GetChild (0);
        // Stored so fire() can restore the emission rate after it has been set to 0 on stopping.
        oldEmmision = flameThrower.GetComponent<ParticleSystem>().emissionRate;

        flameThrower.GetComponent<ParticleColliderWeapon>().damage = damage;
    }

	void FixedUpdate ()
	{
		//By default you want to be set to shoot,
		//so we just need one condition to fail for us not to fire.
		canFire = true;

		if(mustFaceTarget)
		{
			var forward = transform.TransformDirection(Vector3.down);
			var toOther = (target.position - transform.position).normalized;
			if (Vector3.Dot(forward, toOther) < sightAngle) 
			{
				canFire = true;
			}
			else
			{
				canFire = false;
			}
		}

		float trackEnemyDistance = Vector3.Distance(transform.position, target.position);
		// The range check runs after the facing check, so it can veto a shot even when facing
		// allows it.
		if(trackEnemyDistance > minDistance)
		{
			canFire = false;
		}

		// The coroutine starts only when canFire changes from false to true, so one fire loop runs
		// at a time. That loop ends when canFire goes false here.
		if (oldFire != canFire)
		{
			if (canFire==true)
			{
				StartCoroutine ("fire");
			}
		}
		oldFire = canFire;
	}

	private IEnumerator fire()
	{
		flameThrower.GetComponent<ParticleSystem>().emissionRate = oldEmmision;
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().clip = sfx;
		// Looped at half the global SFX volume until fire() stops it.
		GetComponent<AudioSource>().volume = SoundManager.SFXVolume/2;
		GetComponent<AudioSource>().Play ();

		while(canFire)	
		{
			//Calculates the angle. Turns it into a quaternion. 
			//Then slerps the weapon to it. (Keep any rotations out of it.)
			// Calculate the direction
			Vector3 dir = weapon.position - target.position;
			// Calculate the angle
			float angle = Mathf.Atan2(dir.y, dir.x)* Mathf.Rad2Deg;
			// Adjust the angle to fit the rotation
			angle +=90.0f;
			// Rotate the object around the given angle
			weapon.rotation = Quaternion.Slerp(weapon.rotation, Quaternion.AngleAxis(angle, Vector3.forward), rotationSpeed);
			yield return null;
		}
		flameThrower.GetComponent<ParticleSystem>().emissionRate = 0;
		GetComponent<AudioSource>().Stop ();
	}
}
