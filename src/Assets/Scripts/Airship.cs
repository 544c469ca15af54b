/*
 * An enemy ship that stays upright relative to the planet, keeps above a minimum altitude, chases
 * the player until within combatDistance, and then brakes. A dot product against the ship's local
 * right tells which side the player is on. That sets rotateRight and enables either turrets 0–1 or
 * turrets 2–3, so the array needs at least four entries. Start sets this once, and FollowPlayer
 * updates it while chasing.
 */
using UnityEngine;

public class Airship : MonoBehaviour
{
    Transform planet;
    Transform player;
    Transform graphic;

    public LayerMask altitudeMask;
    public EnemyWeapon[] turrets;

    public float speed = 10f;
    public float combatDistance = 300f;
    public float minAltitude = 100f;

    bool rotateRight = true;

    // Use this for initialization
    void Start()
    {
        planet = GameObject.Find("Planet01").transform;
        player = GameObject.Find("Player").transform;
        graphic = transform.Find("Airship");
        for (int i = 0; i < turrets.Length; i++)
        {
            turrets[i].target = player;
        }
        Vector3 forward = transform.TransformDirection(Vector3.right);
        Vector3 toOther = player.position - transform.position;

        // A negative dot product means the player lies behind the local right axis, so the other
        // turret pair fires and the graphic turns the other way.
        if (Vector3.Dot(forward, toOther) < 0)
        {
            rotateRight = false;
            turrets[0].enabled = false; turrets[1].enabled = false;
            turrets[2].enabled = true; turrets[3].enabled = true;
        }
        else
        {
            rotateRight = true;
            turrets[0].enabled = true; turrets[1].enabled = true;
            turrets[2].enabled = false; turrets[3].enabled = false;
        }
    }

    void FixedUpdate()
    {
        RotateTowardsPlanet();
        AltitudeControl();
        RotateToPlayerDirection();

        float distance = Vector3.Distance(transform.position, player.position);
        if (distance > combatDistance)
        {
            FollowPlayer();
        }
        else
        {
            // Applies an impulse of half the velocity, opposite to the motion. Velocity drops by
            // that amount divided by mass, so with mass 1 the speed halves each physics step while
            // in range.
            GetComponent<Rigidbody>().AddForce(-GetComponent<Rigidbody>().velocity / 2f, ForceMode.Impulse);
        }
    }
    void AltitudeControl()
    {
        RaycastHit hit;
        Vector3 relativePos = transform.position - planet.position;

        // Sweeps a 40-unit sphere toward the planet, up to minAltitude. Any hit on altitudeMask
        // triggers a 300-unit impulse pushing the ship outward.
        if (Physics.SphereCast(transform.position, 40, -relativePos, out hit, minAltitude, altitudeMask))
        {
            relativePos = transform.position - planet.position;
            GetComponent<Rigidbody>().AddForce(relativePos.normalized * 300f, ForceMode.Impulse);
        }
    }
    void RotateToPlayerDirection()
    {
        Quaternion rot = Quaternion.identity;
        if (rotateRight)
        {
            rot.eulerAngles = new Vector3(0, -90, 0);
        }
        else
        {
            rot.eulerAngles = new Vector3(0, 90, 0);
        }
        // Slerping 1% per step makes the graphic's turn toward ±90 degrees of yaw gradual.
        graphic.transform.localRotation = Quaternion.Slerp(graphic.transform.localRotation, rot, 0.01f);
    }
    void FollowPlayer()
    {
        Vector3 relativePos = transform.position - player.position;
        // The force grows with distance: at 400 units with speed 10, the acceleration toward the
        // player is 4000.
        GetComponent<Rigidbody>().AddForce(-relativePos * speed, ForceMode.Acceleration);
        Vector3 forward = transform.TransformDirection(Vector3.right);
        Vector3 toOther = player.position - transform.position;

        if (Vector3.Dot(forward, toOther) < 0)
        {
            rotateRight = false;
            turrets[0].enabled = false; turrets[1].enabled = false;
            turrets[2].enabled = true; turrets[3].enabled = true;
        }
        else
        {
            rotateRight = true;
            turrets[0].enabled = true; turrets[1].enabled = true;
            turrets[2].enabled = false; turrets[3].enabled = false;
        }
    }
    void RotateTowardsPlanet()
    {
        Vector3 direction = planet.position - transform.position;
        // Adding 90 degrees to the angle toward the planet turns local up away from it; with the
        // planet straight below, the result is 0, meaning no rotation.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        angle += 90;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), 0.2f);
    }
}
