/*
 * Moves a projectile forward each physics step on the z = 0 plane and ray-tests ahead for anything
 * in the mask. On a hit it sends damage to what it found and swaps itself for an explosion. A
 * timer started on spawn explodes it anyway after Timer seconds.
 */
using System.Collections;
using UnityEngine;

public class EnemyBullet : MonoBehaviour {
    public float Timer = 1.0f;
    public float Power = 20;
    public float Damage = 100;
    public AudioClip startSFX;
    public GameObject ExplosionEffect01;
    public LayerMask mask;
    Vector3 Hit;

    void Start () 
    {
        StartCoroutine ("Explode");
        AudioSource.PlayClipAtPoint(startSFX ,transform.position, SoundManager.SFXVolume);
    }

    void FixedUpdate()
    {
        // Power is units per second; e.g. 20 at a 0.02 s step moves 0.4 units, far less than the
        // 30-unit ray below.
        transform.Translate(Vector3.forward*Power*Time.fixedDeltaTime);
        Vector3 position = transform.position;
        position.z = 0;
        transform.position = position;
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        RaycastHit hit;
        Ray ray = new Ray(transform.position, forward);
        if (Physics.Raycast(ray ,out hit, 30, mask))
        {
            hit.collider.SendMessage ("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
            Hit = hit.point;
            Instantiate (ExplosionEffect01, Hit, transform.rotation);
            Destroy(gameObject);
        }
    }

    IEnumerator Explode()
    {
        yield return new WaitForSeconds(Timer);
        Instantiate (ExplosionEffect01, transform.position, transform.rotation);
        Destroy (gameObject);
    }
}
