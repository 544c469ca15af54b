/*
 * A falling asteroid that breaks, with an effect and a sound, when it hits World-tagged ground or
 * when its health runs out. It passes damage to any enemy or player it touches without being
 * destroyed by them.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{
    public GameObject FX;
    public AudioClip SFX;

    public float health = 60f;
    public float damageToEnemy = 10f;
    public float damageToPlayer = 10f;

    void OnCollisionEnter(Collision col)
    {
        if (col.collider.tag == "World")
        {
            Destroy(gameObject);
            Instantiate(FX, transform.position, transform.rotation);
            AudioSource.PlayClipAtPoint(SFX, transform.position, SoundManager.SFXVolume);
        }
        if (col.collider.tag == "Enemy")
        {
            col.collider.SendMessageUpwards("ApplyDamage", damageToEnemy, SendMessageOptions.DontRequireReceiver);
        }
        if (col.collider.tag == "Player")
        {
            col.collider.SendMessageUpwards("ApplyDamage", damageToPlayer, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Receives damage sent by name, for example from Bullet; at the default 60 health, a single
    /// 100-damage bullet destroys it.
    /// </summary>
    void ApplyDamage(float damage)
    {
        health -= damage;
        if (health <= 0)
        {
            Destroy(gameObject);
            Instantiate(FX, transform.position, transform.rotation);
            AudioSource.PlayClipAtPoint(SFX, transform.position, SoundManager.SFXVolume);
        }
    }
}
