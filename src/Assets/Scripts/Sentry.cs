/*
 * A timed drone that stays near owner through spring-like impulses while its EnemyWeapon shoots
 * the enemy its trigger picked up, and later turns into a homing bomb. EndTimer drives the phases
 * in order: after timer seconds suicideMode is set, one second later charged is set and the
 * trigger range widened, and two seconds after that Explode runs. FixedUpdate reads those flags to
 * choose between following owner and chasing target.
 */
using UnityEngine;
using System.Collections;

public class Sentry : MonoBehaviour
{
    public Transform owner;
    public Transform target;
    public float timer = 20;
    EnemyWeapon ew;
    public Renderer[] graphicObjects;
    public float explosionDamage = 10;
    public float distance = 1f;
    public float followSpeed = 0.05f;
    public float brakeSpeed = 1;
    public float rotationSpeed = 1;
    public bool suicideMode;
    public GameObject deathFX;
    bool charged;
    public Color chargedColor;
    public SphereCollider targetRange;

    void Start()
    {
        ew = GetComponent<EnemyWeapon>();
        StartCoroutine("EndTimer");
    }

    IEnumerator EndTimer()
    {
        yield return new WaitForSeconds(timer);

        suicideMode = true;
        ew.enabled = false;
        GetComponent<ParticleSystem>().Play();
        for (int i = 0; i < graphicObjects.Length; i++)
        {
            graphicObjects[i].material.shader = Shader.Find("Particles/Additive");
        }

        yield return new WaitForSeconds(1);
        charged = true;
        // A radius of 1000 lets OnTriggerEnter pick up a distant enemy for the final charge, but
        // only if no target is already held.
        targetRange.radius = 1000;
        yield return new WaitForSeconds(2);
        Explode();
    }

    void Explode()
    {
        GameObject fx = Instantiate(deathFX, transform.position, transform.rotation) as GameObject;
        fx.GetComponent<BulletType2FX>().damage = explosionDamage;
        Destroy(gameObject);
    }

    void FixedUpdate()
    {
        if (!suicideMode)
        {
            // Outside distance the impulse grows with the gap: 3 units off with followSpeed 0.05
            // gives an impulse of 0.15 toward owner each physics step. Inside it, braking works
            // against the current velocity instead.
            float d = Vector3.Distance(transform.position, owner.position);

            if (d > distance)
            {
                Vector3 dir = transform.position - owner.position;
                GetComponent<Rigidbody>().AddForce(-dir * followSpeed, ForceMode.Impulse);
            }
            else
            {
                GetComponent<Rigidbody>().AddForce(-GetComponent<Rigidbody>().velocity.normalized * brakeSpeed, ForceMode.Acceleration);
            }
            transform.Rotate(new Vector3(1,0, 1) * rotationSpeed);
        }
        else
        {
            if (target && charged)
            {
                Vector3 dir = transform.position - target.position;
                GetComponent<Rigidbody>().AddForce(-dir * followSpeed * 2, ForceMode.Impulse);
            }
            else
            {
                // Until it is both charged and holding a target, the tint eases toward
                // chargedColor and the body is pushed against its own velocity, so it hangs nearly
                // still while charging.
                for (int i = 0; i < graphicObjects.Length; i++)
                {
                    Color c = graphicObjects[i].material.GetColor("_TintColor");
                    c = Color.Lerp(c, chargedColor, 8 * Time.deltaTime);
                    graphicObjects[i].material.SetColor("_TintColor", c);
                }
                Vector3 dir = -GetComponent<Rigidbody>().velocity;
                GetComponent<Rigidbody>().AddForce(dir, ForceMode.Impulse);
            }
            transform.Rotate(new Vector3(1,0, 1) * rotationSpeed * 10);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.collider.tag == "Enemy" && suicideMode)
        {
            Explode();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Only the first enemy to enter is kept. Others are ignored until that one leaves and
        // OnTriggerExit clears both references.
        if (target == null && col.tag == "Enemy")
        {
            target = col.transform;
            ew.target = col.transform;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.transform == target)
        {
            target = null;
            ew.target = null;
        }
    }
}
