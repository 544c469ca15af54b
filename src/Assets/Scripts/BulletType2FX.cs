/*
 * A trigger volume that sends its damage to Player or Enemy colliders entering it, as permitted by
 * its two flags; Bullet sets damage when it spawns this effect.
 */
using UnityEngine;

public class BulletType2FX : MonoBehaviour
{
    public bool doDamageToPlayer;
    public bool doDamageToEnemies;
    public float damage;

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player" && doDamageToPlayer)
        {
            col.SendMessage("ApplyDamage", damage);
        }
        if (col.tag == "Enemy" && doDamageToEnemies)
        {
            col.SendMessage("ApplyDamage", damage);
        }
    }
}
