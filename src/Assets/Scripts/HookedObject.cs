/*
 * Turns an object into a projectile by adding a 40-unit box collider and sphere-casting ahead
 * along its velocity each frame. On a hit it damages the target, sends itself damage equal to the
 * health its NPCHealth had at Start, then removes this component. Collisions do the same while an
 * NPCHealth is attached.
 */
using UnityEngine;

public class HookedObject : MonoBehaviour {
	
	public GameObject FX;
	public float damage;
    public LayerMask mask;
    float dmg;
    bool noHealth;

	void Start ()
    {
        BoxCollider col = gameObject.AddComponent<BoxCollider>();
        col.size = new Vector3(40, 40, 40);
        col.center = new Vector3(0, 7, 0);
        if(GetComponent<NPCHealth>() != null)
        {
            dmg = GetComponent<NPCHealth>().Health;
        }
        else
        {
            // Without NPCHealth, dmg stays 0 and no effect is spawned on impact.
            noHealth=true;
        }
	}

    void Update()
    {
        float distance = 50;
        Vector3 forward = GetComponent<Rigidbody>().velocity.normalized;
        RaycastHit hit;
        if (Physics.SphereCast(transform.position, 10, forward, out hit, distance, mask)) 
        {
            if(!noHealth)
            {
                GameObject bullet_instance = Instantiate(FX, transform.position, transform.rotation) as GameObject;
                bullet_instance.GetComponent<BulletType2FX>().damage = damage;
            }
            hit.transform.SendMessage ("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
            SendMessage ("ApplyDamage", dmg, SendMessageOptions.DontRequireReceiver);
            // Destroys only this component, so the object survives but stops casting.
            Destroy(this);
        }
    }

	void OnCollisionEnter(Collision col)
	{
        if(GetComponent<NPCHealth>() != null)
        {
            if(!noHealth)
                Instantiate(FX, transform.position, transform.rotation);
            col.collider.SendMessage ("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
            SendMessage ("ApplyDamage", dmg, SendMessageOptions.DontRequireReceiver);
        }
	}
}
