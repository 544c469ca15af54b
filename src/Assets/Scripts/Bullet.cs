/*
 * A projectile that flies along its local right on the z = 0 plane and checks 30 units ahead each
 * physics step. On the first non-Player hit it plays a sound, sends ApplyDamage up the hit
 * object's hierarchy, spawns its explosion effect and destroys itself. If nothing is hit within
 * Timer seconds, Explode spawns the effect where the bullet is. For type2Bullet, the spawned
 * BulletType2FX receives a damage value.
 */
using UnityEngine;
using System.Collections;

public class Bullet : MonoBehaviour
{
    public AudioClip hitSFX;

    public GameObject ExplosionEffect01;

    Vector3 Hit;
    public LayerMask mask;
    public float Timer = 1f;
    public float Power = 20f;
    public float Damage = 100f;
    public bool useSphereCast;
    public float sphereCastRadius = 1f;
    public bool type2Bullet;

    // Use this for initialization
    void Start()
    {
        StartCoroutine("Explode");
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime equals the fixed step, so the bullet moves Power
        // units per second.
        transform.Translate(Vector3.right * Power * Time.deltaTime);
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        Vector3 relativePos = transform.TransformDirection(Vector3.right);
        RaycastHit hit;
        Ray ray = new Ray(transform.position, relativePos);

        if (!useSphereCast)
        {
            if (Physics.Raycast(ray, out hit, 30f, mask))
            {
                // A hit on the Player is skipped and the bullet keeps flying.
                if (hit.collider.tag != "Player")
                {
                    AudioSource.PlayClipAtPoint(hitSFX, transform.position, SoundManager.SFXVolume);
                    hit.collider.SendMessageUpwards("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
                    Hit = hit.point;
                    GameObject cloneEffect = (GameObject)Instantiate(ExplosionEffect01, Hit, transform.rotation);
                    if (type2Bullet)
                    {
                        // The ray path gives the effect half the bullet's damage, for example 50
                        // of 100; the sphere-cast path and the timeout pass the full value.
                        cloneEffect.GetComponent<BulletType2FX>().damage = Damage / 2;
                    }
                    Destroy(gameObject);
                }
            }
        }
        else
        {
            if (Physics.SphereCast(ray, sphereCastRadius, out hit, 30f, mask))
            {
                if (hit.collider.tag != "Player")
                {
                    AudioSource.PlayClipAtPoint(hitSFX, transform.position, SoundManager.SFXVolume);
                    hit.collider.SendMessageUpwards("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
                    Hit = hit.point;
                    GameObject cloneEffect = (GameObject)Instantiate(ExplosionEffect01, Hit, transform.rotation);
                    if (type2Bullet)
                    {
                        cloneEffect.GetComponent<BulletType2FX>().damage = Damage;
                    }
                    Destroy(gameObject);
                }
            }
        }
    }
    IEnumerator Explode()
    {
        yield return new WaitForSeconds(Timer);
        GameObject cloneEffect = (GameObject)Instantiate(ExplosionEffect01, transform.position, transform.rotation);

        if (type2Bullet)
        {
            cloneEffect.GetComponent<BulletType2FX>().damage = Damage;
        }
        Destroy(gameObject);
    }
}
