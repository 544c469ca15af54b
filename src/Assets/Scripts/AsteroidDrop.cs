/*
 * A spawner that keeps dropping random asteroid prefabs above the player at short random
 * intervals, counting down ammount, and then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class AsteroidDrop : MonoBehaviour
{

    Transform player;
    public GameObject[] asteroid;

    Transform pivot;
    public float lenght = 100f;
    public float ammount = 200f;

    void Start()
    {
        player = GameObject.Find("Player").transform;
        pivot = GameObject.Find("Camera").transform.Find("Pivot");
        StartCoroutine("InstantiateObjects");
    }

    IEnumerator InstantiateObjects()
    {
        // Integer Random.Range gives 5 to 9, so each wait lasts 0.125 to 0.225 seconds.
        float time = Random.Range(5, 10) / 40f;
        yield return new WaitForSeconds(time);
        // The offset, up to lenght sideways and 400 up, is turned into world space by the camera
        // pivot's rotation, so asteroids appear above the player as the camera sees it.
        Vector3 position = pivot.TransformDirection(pivot.localPosition + new Vector3(Random.Range(-lenght, lenght), 400f, 0)) + player.position;
        GameObject ast = Instantiate(asteroid[Random.Range(0, asteroid.Length)], position, pivot.rotation) as GameObject;
        ast.GetComponent<AudioSource>().volume = SoundManager.SFXVolume;
        // The asteroid spawns before the count is checked, so the default 200 yields 201 asteroids
        // before the spawner is destroyed.
        if (ammount > 0)
        {
            ammount--;
            StartCoroutine("InstantiateObjects");
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
