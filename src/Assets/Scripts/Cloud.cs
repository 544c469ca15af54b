/*
 * Spawns one random cloud mesh as a child, moves the cloud rotate degrees around the planet at
 * start, and then circles it at speed degrees per second about the back axis.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public Transform planet;
    public float speed = 0.2f;
    public float rotate;
    public GameObject[] meshes;
    // Use this for initialization
    void Start()
    {
        if (planet == null)
        {
            planet = GameObject.Find("Planet01").transform;
        }
        int rand = Random.Range(0, meshes.Length);
        GameObject cloud = Instantiate(meshes[rand], transform.position, transform.rotation) as GameObject;
        cloud.transform.parent = transform;
        transform.RotateAround(planet.position, Vector3.back, rotate);
    }

    // Update is called once per frame
    void Update()
    {
        transform.RotateAround(planet.position, Vector3.back, speed * Time.deltaTime);
    }
}
