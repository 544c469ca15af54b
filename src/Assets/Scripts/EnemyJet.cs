/*
 * Flies an enemy back and forth between two randomly offset points near the scene's two spawner
 * children, thrusting along its local down axis while turning that axis toward the current point.
 * Reaching a point, or ten seconds passing, flips the target and reshuffles both points. A
 * downward ray adds lift when something lies below, and trigger contacts push it away. Start also
 * hands the player to the attached EnemyWeapon as its target.
 */
using System.Collections;
using UnityEngine;

public class EnemyJet : MonoBehaviour
{

    Transform cameraPivot;
    public Transform[] spawnPoints;
    public int travelingTo;
    public float minDistanceBetweenPoints;

    public float power = 4000;
    public float AvoidPower = 4000;
    public float rotationSpeed = 1;
    Transform player;
    public Vector3[] points = new Vector3[2];
    
	void Start ()
    {
        cameraPivot = GameObject.Find ("Camera").transform.Find("Pivot");
        player = GameObject.FindWithTag("Player").transform;
        GetComponent<EnemyWeapon>().target = player;
        // spawnPoints needs at least two slots, and both are overwritten here, replacing inspector
        // values.
        spawnPoints[0] = GameObject.Find("Receiver").transform.Find("Spawner").GetChild(0);
        spawnPoints[1] = GameObject.Find("Receiver").transform.Find("Spawner").GetChild(1);
        UpdatePoints ();
	}

    void FixedUpdate ()
    {
        bool ObjectUnderneath = false;
        if(Physics.Raycast(transform.position, -transform.up, 300))
        {
            ObjectUnderneath = true;
        }
        Fly();
        RotateTowardsPlayer();
        if(ObjectUnderneath){
            FlyUpwards();
        }
    }
    
    void FlyUpwards()
    {
        GetComponent<Rigidbody>().AddForce(cameraPivot.up * power * 2);
    }

    void Fly()
    {
        
        float distanceBetweenTarget = Vector3.Distance(transform.position, points[travelingTo]);
        if(distanceBetweenTarget< minDistanceBetweenPoints)
        {
            UpdatePoints();
        }
        GetComponent<Rigidbody>().AddRelativeForce(Vector3.down * power);
    }

    void UpdatePoints()
    {
        if(travelingTo == 0)
            travelingTo =1;
        else
            travelingTo =0;

        float rand = 100;
        // Both points share one offset of up to 100 units per axis, so the pair keeps its spacing.
        Vector3 randPos = new Vector3(Random.Range(-rand,rand),Random.Range(-rand,rand),Random.Range(-rand,rand));
        points[0] = spawnPoints[0].position + randPos;
        points[1] = spawnPoints[1].position + randPos;
        //added this because sometimes drones get stuck in infinity.
        StopCoroutine("updateIfNotReached");
        // Restarting the timer means a new point is forced only after ten seconds without one
        // being reached.
        StartCoroutine("updateIfNotReached");
    }

    IEnumerator updateIfNotReached()
    {
        yield return new WaitForSeconds(10);
        UpdatePoints();
    }

    /// <summary>
    /// Aims local down at the current point: a point straight along +x gives 0 + 90 = 90 degrees
    /// about z, which turns local down onto +x, and a rotationSpeed of 1 snaps there at once.
    /// </summary>
    void RotateTowardsPlayer()
    {
        // Calculate the direction
        Vector3 dir = points[travelingTo] - transform.position;
        // Calculate the angle
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Adjust the angle to fit the rotation
        angle +=90.0f;
        // Rotate the object around the given angle
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward),rotationSpeed);
    }

    //When units get too close to others, they will avoid them.
    void OnTriggerStay(Collider col)
    {
        // Calculate the direction
        Vector3 dir = transform.position - col.transform.position;
        GetComponent<Rigidbody>().AddForce(dir.normalized * AvoidPower * Time.deltaTime, ForceMode.Impulse);
    }
}
