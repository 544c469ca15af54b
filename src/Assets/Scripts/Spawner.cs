/*
 * Keeps two spawn points hovering above a planet's surface on either side of the player. Each
 * physics step it moves to the player and turns so its local up points away from the planet. It
 * then casts rays toward the planet centre to drop each point onto the surface and lift it by a
 * clamped altitude, recording whether the hit was terrain.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    Transform player;
    public Transform planet;
    public LayerMask mask;
    public bool grounded1;
    public bool grounded2;
    public float altitude;
    public float difference = 200;
    public float height = 20; //Desired heigth
    public Transform[] spawnPoints;

    void Start()
    {
        player = GameObject.Find("Player").transform;
    }

    void FixedUpdate()
    {
        transform.position = player.position;
        if (planet)
        {
            Rotate();
            Reposition();
        }
    }

    void Reposition()
    {
        Vector3 pos1 = new Vector3(difference, 500, 0);
        Vector3 pos2 = new Vector3(-difference, 500, 0);

        spawnPoints[0].localPosition = pos1;
        spawnPoints[1].localPosition = pos2;

        Vector3 dir1 = spawnPoints[0].position - planet.position;
        Vector3 dir2 = spawnPoints[1].position - planet.position;

        // The altitude is the player's height above a radius of 4700, plus height, with a floor of
        // 200. At 5000 from the centre with height 20 this gives 320; at 4750 it gives 70, which
        // is raised to 200.
        altitude = Vector3.Distance(player.position, planet.position) - 4700;
        altitude += height;
        if (altitude < 200)
        {
            altitude = 200;
        }

        RaycastHit rh;
        // If a ray misses, that point keeps its unprojected position 500 up and its grounded flag
        // keeps the previous value.
        if (Physics.Raycast(spawnPoints[0].position, -dir1, out rh, float.PositiveInfinity, mask))
        {
            spawnPoints[0].position = rh.point;
            spawnPoints[0].localPosition += new Vector3(0, altitude, 0);
            if (rh.collider.tag == "World")
            {
                grounded1 = true;
            }
            else
            {
                grounded1 = false;
            }
        }

        if (Physics.Raycast(spawnPoints[1].position, -dir2, out rh, float.PositiveInfinity, mask))
        {
            spawnPoints[1].position = rh.point;
            spawnPoints[1].localPosition += new Vector3(0, altitude, 0);
            if (rh.collider.tag == "World")
            {
                grounded2 = true;
            }
            else
            {
                grounded2 = false;
            }
        }
    }

    void Rotate()
    {
        Vector3 dir = (planet.position - transform.position);
        // With the planet straight below, dir is (0,-1), Atan2 gives -90 and adding 90 yields 0.
        // Local up then matches world up and points away from the planet.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        angle += 90;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }
}
