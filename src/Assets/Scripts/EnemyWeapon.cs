using System.Collections;
using UnityEngine;

public class EnemyWeapon : MonoBehaviour {

	public Transform target;
	public GameObject bullet;
	public Transform weapon;
	public Transform graphicsWeapon;

	//The cooldown between shots. Higher is slower.
	public float cooldown = 0.5f;
	public float damage = 20.0f;
	public float spread;
	//Calculates bullet's velocity to lead the target..
	public bool predictMovement;
	//Fires as soon as it can, without firing into the ground from a distance.
	public bool fireInstantly;
    public bool rocketMode;
    public bool reloading;

	//Will only fire if facing the target
	public bool mustFaceTarget;
	//Takes line of sight into account. Fires straight down if target is above.
	public bool mustHaveSight = true;

	//For burst fire (laser)
	public bool burstFire;

	//shots per burst
	public int bulletsPerBurst = 3;
	//how long till the next shot is fired.
	public float timeBetweenBurstFire = 0.2f;

	public int currentBurstBullets;

	private bool canShoot;
	private Vector3 endTargetPosition;

    void Start (){
        // The burst magazine starts full.
        currentBurstBullets = bulletsPerBurst;
        if(fireInstantly){
            canShoot = true;
        }
        else{
            StartCoroutine("startNum");
        }
    }

    IEnumerator startNum()
    {
        // The int overload excludes the max, so the first shot waits 1 to 4 seconds. This staggers
        // enemies spawned together.
        int random = UnityEngine.Random.Range(1,5);
        yield return new WaitForSeconds(random);
        canShoot = true;
    }

    void Update (){
        if (target){
            if(predictMovement){
                if(target.GetComponent<Rigidbody>()){
                    // Leads by velocity * drag / distance, e.g. velocity 10, drag 2, distance 100
                    // aims 0.2 units ahead. Without a Rigidbody the previous aim point is kept.
                    endTargetPosition = target.position + target.GetComponent<Rigidbody>().velocity * (target.GetComponent<Rigidbody>().drag/Vector3.Distance(target.position, transform.position)) ;
                }
            }else{
                endTargetPosition = target.position;
            }

            //Sets the rotation of the weapon to look at its target.
            if(graphicsWeapon){
                // Calculate the direction
                Vector3 dir = graphicsWeapon.position - target.position;
                // Calculate the angle
                float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                // Adjust the angle to fit the rotation
                angle +=90.0f;
                // Rotate the object around the given angle
                graphicsWeapon.rotation = Quaternion.Slerp(graphicsWeapon.rotation, Quaternion.AngleAxis(angle, Vector3.forward), 1);
            }

            //By default you want to be set to shoot,
            //so we just need one condition to fail for us not to fire.
            bool canFire = true;

            // Any collider whose transform is not the target itself blocks the shot, including
            // colliders on the target's children.
            if(mustHaveSight){
                //If there's anything between us and the enemy:
                RaycastHit objectBetween;
                if(Physics.Linecast(transform.position, endTargetPosition, out objectBetween)){
                    if(objectBetween.collider.transform != target){
                        canFire=false;
                    }
                }
            }

            if(mustFaceTarget){
                var forward = transform.TransformDirection(Vector3.down);
                var toOther = (target.position - transform.position).normalized;
                // A negative dot means the target lies behind the plane of local down, which
                // blocks firing.
                if (Vector3.Dot(forward, toOther) < 0)
                     canFire=false;
            }

            if(canFire&&canShoot){
                if(burstFire){
                    BurstFire();
                }else{
                    NormalFire();
                }
            }
        }
    }

    /// <summary>
    /// Each burst shot waits timeBetweenBurstFire. When the magazine is empty, BurstFireReload
    /// waits cooldown and refills it. Both share the reloading flag, so only one wait gates firing
    /// at a time.
    /// </summary>
    void BurstFire(){
        if(currentBurstBullets > 0){
            if(reloading==false){
                currentBurstBullets--;
                Fire();
                StartCoroutine("Reload", timeBetweenBurstFire);
            }
        }else{
            if(reloading == false){
                StartCoroutine("BurstFireReload", cooldown);
            }
        }
    }

    void NormalFire(){
        if(reloading == false){
            Fire();
            StartCoroutine ("Reload", cooldown);
        }
    }

    //Instantiate a copy of the prefab you want your weapon to fire by creating a new object, called bullet:
    void Fire (){
        if(rocketMode){
            Quaternion rotation = weapon.rotation;
            // Spread varies only the x Euler angle, by up to ±spread degrees.
            rotation.eulerAngles = rotation.eulerAngles + new Vector3(Random.Range(-spread,spread),0,0);
            GameObject bullet_instance = Instantiate(bullet, weapon.transform.position, rotation) as GameObject;
            // In rocket mode the prefab must carry a Rocket component; otherwise it must carry an
            // EnemyBullet.
            bullet_instance.GetComponent<Rocket>().target = target;
            bullet_instance.GetComponent<Rocket>().damage = damage;
            bullet_instance.GetComponent<Rocket>().parent = transform;
            bullet_instance.GetComponent<Rocket>().predictMovement = predictMovement;
        }else{
            Quaternion rotation = weapon.rotation;
            rotation.eulerAngles = rotation.eulerAngles + new Vector3(Random.Range(-spread,spread),0,0);
            GameObject bullet_instance = Instantiate(bullet, weapon.transform.position, rotation) as GameObject;
            bullet_instance.GetComponent<EnemyBullet>().Damage = damage;
        }
    }

    IEnumerator BurstFireReload(float cd)
    {
        reloading = true;
        yield return new WaitForSeconds(cd);
        reloading = false;
        currentBurstBullets = bulletsPerBurst;
    }

    IEnumerator Reload(float cd)
    {
        reloading = true;
        // The wait is randomized between cd/1.3 and cd, e.g. 0.5 gives 0.385 to 0.5 seconds.
        cd = UnityEngine.Random.Range(cd/1.3f, cd);
        yield return new WaitForSeconds(cd);
        reloading = false;
    }
}
