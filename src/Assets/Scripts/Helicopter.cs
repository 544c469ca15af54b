/*
 * Keeps an enemy helicopter within a band of distance from the player, pulling in when farther
 * than distanceBetweenTarget and pushing out when nearer than distanceToAvoid. Each physics step
 * it also turns its local down toward the planet and lifts when something is within 100 units
 * below. It then tilts its child Graphics to face the player and lean with its motion. Start
 * passes the player to any attached EnemyWeapon or EnemyFlameThrower.
 */
using UnityEngine;

public class Helicopter : MonoBehaviour {
    public Transform player;
    Transform planet;
    Transform graphics;
    
    public bool goingForward;
	public bool goingBackward;

    public float speed = 20.0f;
    public float avoidSpeed = 200.0f;

    public float ascendSpeed = 100.0f;

    public float distanceBetweenTarget = 100;
    public float distanceToAvoid = 100;
    public float rotateSpeed;

	public bool right;

	void Start () 
    {
        player = GameObject.Find("Player").transform;
        planet = GameObject.Find("Planet01").transform;
        graphics = transform.Find("Graphics").transform;
        if(GetComponent<EnemyWeapon>()){
            GetComponent<EnemyWeapon>().target = player;
        }
        if(GetComponent<EnemyFlameThrower>())
            GetComponent<EnemyFlameThrower>().target = player;
	}

	void FixedUpdate () 
    {
        float distanceBetween = Vector3.Distance(transform.position, player.position);
		goingForward = false;
		goingBackward = false;
        // With both distances at the default 100, only a distance of exactly 100 applies neither
        // force.
        if(distanceBetweenTarget < distanceBetween)
        {
            goingForward = true;
            Vector3 directionTowardsTarget = (player.position - transform.position);
            // The offset is not normalized, so the pull grows with distance; 300 units away at
            // speed 20 gives a force of 6000.
            GetComponent<Rigidbody>().AddForce(directionTowardsTarget*speed);
        } 
        else if(distanceToAvoid > distanceBetween)
        {
			goingBackward = true;
            Vector3 directionTowardsTarget = (player.position - transform.position);
            // Retreat force has a fixed size: with the default avoidSpeed it is 200 times 20, or
            // 4000, at any distance.
            GetComponent<Rigidbody>().AddForce(-directionTowardsTarget.normalized*avoidSpeed*20);
        }

        Rotate();

        FacePlayer();

        avoidObjects();
	}

    void avoidObjects()
    {
        if(Physics.Raycast(transform.position, -transform.up, 100))
        {
            GetComponent<Rigidbody>().AddForce(transform.up*ascendSpeed*200);
        }
    }

    void FacePlayer()
    {
        Vector3 forward = transform.TransformDirection(Vector3.right);
        Vector3 toPlayer = player.position - transform.position;
        // The sign of the dot product tells which side of the local right axis the player is on.
        if(Vector3.Dot(forward, toPlayer)<0)
        {
            right=false;
        }
        else
        {
            right=true;
        }

        if(right)
        {
            // The copied rotation is fully overwritten by the euler angles below; yaw 180 mirrors
            // the model, and a roll of 20 or -20 leans it while approaching or retreating.
            Quaternion newRot = transform.rotation;
            if(goingForward)
            {
                newRot.eulerAngles = new Vector3(0,180,20);
            }
            else if(goingBackward)
            {
                newRot.eulerAngles = new Vector3(0,180,-20);
            }
            else
            {
                newRot.eulerAngles = new Vector3(0,180,0);
            }
            // A factor of 0.1 per step covers a tenth of the remaining turn, easing it in.
            graphics.localRotation = Quaternion.Slerp (graphics.localRotation, newRot, 0.1f);
        }
        else
        {
            Quaternion newRot = transform.rotation;
            if(goingForward)
            {
                newRot.eulerAngles = new Vector3(0,0,20);
            }
            else if(goingBackward)
            {
                newRot.eulerAngles = new Vector3(0,0,-20);
            }
            else
            {
                newRot.eulerAngles = new Vector3(0,0,0);
            }
            graphics.localRotation = Quaternion.Slerp (graphics.localRotation, newRot, 0.1f);
        }
    }
    
    void Rotate()
    {
        Vector3 dir = planet.position - transform.position;
        // Calculate the angle
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Adjust the angle to fit the rotation
        angle +=90.0f;
        // Rotate the object around the given angle
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), rotateSpeed);
    }
}
