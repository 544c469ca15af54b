using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class HealthScript : MonoBehaviour
{
    
    public GameObject MainCamera; //camera to visually affect by taking damage
    public GameObject[] hitSparks; // visual effect to play when getting damaged by objects
    public GameObject SmokeFX; // fire and smoke when hp if low
    public GameObject ExplosionFX; // exploding effect upon death
    public GameObject Graphics; // model that the player controls
    public GameObject Weapon; // mesh for weapon
    Control Control; // script that controls ship


    //get max health at start
    float maxHealth = 0;

    
    Transform receiver;//object that has active checkpoint
    
    public Slider healthBar;
    public float health = 300f; // ship's health
    public float HealthRegen = 10.0f; // regen per second

    public AudioClip hitSFX;
    public AudioClip deathSFX;
    public AudioClip regenSFX;
    

    public bool Invincible;
    public float crashDamage = 50; // how much ground does
    public bool dead; // are we alive?
    bool scorebool; // do we have a score?

    int totalscore;
    float Velocity; // velocity to struggle on ground

    float oldVelocity; //speed of us upon Y axis
    float gForce; //acceleration upon Y axis
    float lastHit; // to avoid sound overlapping (for effects)
    bool canGetDamagedByGround=true; // avoid spawning damage
    public bool canRegenerate = true; // if it has cooldown from taking damage

    void Start ()
    {
        MainCamera = GameObject.FindWithTag ("MainCamera");
        // The inspector value of health becomes the maximum. The smoke threshold, regen cap and
        // bar range all use it.
        maxHealth = health;
        receiver = GameObject.Find ("Receiver").transform;
        healthBar.maxValue = maxHealth;
    }

    void Update()
    {
        if(GetComponent<Rigidbody>()){
            Velocity = GetComponent<Rigidbody>().velocity.magnitude;
        }
        // Smoke shows below 60% health, e.g. below 180 of 300.
        if(health < maxHealth*0.6 && !dead)
        {
            SmokeFX.GetComponent<ParticleSystem>().emissionRate = 300;
        }
        else
        {
            SmokeFX.GetComponent<ParticleSystem>().emissionRate = 0;
        }

        // The bar closes 20% of the gap to health each frame, so it eases rather than jumps.
        healthBar.value = Mathf.Lerp(healthBar.value, health, 0.2f);
        if(healthBar.value < 0)
        {
            healthBar.transform.Find("Fill Area").gameObject.SetActive(false);
        }
    }

    //Acceleration to ground:
    void OnCollisionEnter(Collision col)
    {
        if(canGetDamagedByGround && col.collider.tag != "Debris")
        {
            // Velocity was sampled in Update before impact, while this reads speed after contact.
            // A change over 30 deals full crashDamage; otherwise a third, e.g. 50 becomes about
            // 16.7.
            ContactPoint contact = col.contacts[0];
            Instantiate(hitSparks[0], contact.point, transform.rotation);
            oldVelocity = GetComponent<Rigidbody>().velocity.magnitude;
            gForce = Velocity - oldVelocity;
            gForce = Mathf.Abs(gForce);
            if(gForce > 30) 
            {
                ApplyDamage(crashDamage);
            }
            else
            {
                ApplyDamage(crashDamage/3);
            }
        }
    }

    void ApplyDamage(float Damage) 
    {
        // Every hit restarts the 6 second regen delay. Stopping first keeps a single regen loop
        // running.
        StopCoroutine("RegenerationCooldown");

        StartCoroutine("RegenerationCooldown");
        
        // While Invincible, health is unchanged and neither death nor the hit sound is processed.
        if (Invincible == false)
            health -= Damage;
        if(Invincible==false&&dead==false)
        {
            if (health < 1)
            {
                Die();
            }
            else
            {
                // Limits the hit sound to once per 0.1 seconds of physics time.
                if(lastHit<Time.fixedTime-0.1f)
                {
                    AudioSource.PlayClipAtPoint(hitSFX ,transform.position, SoundManager.SFXVolume*2);
                    lastHit=Time.fixedTime;
                }
            }
        }
    }

    IEnumerator RegenerationCooldown()
    {
        canRegenerate = false;
        yield return new WaitForSeconds(6.0f);
        canRegenerate = true;
        // Regeneration continues until the next hit. Because the cap is checked before adding,
        // health can pass maxHealth by one frame's increment.
        while(canRegenerate)
        {
            if(!dead&&maxHealth>health)
                {
                    health += HealthRegen * Time.deltaTime;
                }
            yield return null;
        }
    }
    
    void  Die() 
    {
        AudioSource.PlayClipAtPoint(deathSFX ,transform.position, SoundManager.SFXVolume*4);
        
        // The ship must carry Weapon, PlayerPowers and Control components.
        GetComponent<Weapon>().enabled = false;
        GetComponent<PlayerPowers>().enabled = false;
        GetComponent<Control>().enabled = false;
        
        Weapon.gameObject.SetActive(false);
        Graphics.gameObject.SetActive(false);
        Control = GetComponent<Control>();
        // Setting dead here makes later ApplyDamage calls skip Die.
        Control.Dead = dead = true;
        receiver.GetComponent<ScoreCounter>().Dead();

        Instantiate(ExplosionFX, transform.position, transform.rotation);

        // Update checks for the Rigidbody before reading velocity. Without the collider, no
        // further collisions arrive.
        Destroy(GetComponent<Rigidbody>());
        Destroy(GetComponent<Collider>());
        
        GameObject.Find("UI").transform.Find("Canvas").Find("DeathScreen").gameObject.SetActive(true);

        Cursor.visible = true;

    }
}
