/*
 * Breakable object with health, an inward pull toward the World object, and a death that scores,
 * spawns debris and kills a linked child.
 */
using UnityEngine;
public class DebrisParent : MonoBehaviour
{
    public float Health = 300.0f;
    public AudioClip deathSFX;

    public Transform child;
    GameObject World;
    Quaternion rotation;
    float gravity = -2;
    bool dead;
    public GameObject[] Debris;
    public int score = 100;

    void Start ()
    {
        World = GameObject.FindWithTag("World");
    }

    //gravity
    void FixedUpdate ()
    {
        if(GetComponent<Rigidbody>() != null)
        {
            // Acceleration is 2 toward World regardless of mass, since the force is scaled by
            // mass.
            GetComponent<Rigidbody>().AddForce((transform.position - World.transform.position).normalized*gravity*GetComponent<Rigidbody>().mass, ForceMode.Force);
        }
    }

    void ApplyDamage(float Damage)
    {
        Health -= Damage;
        
        if(0 >= Health)
        {
            Die();
        }
    }

    void Die() 
    {   
        // Guards against scoring twice.
        if(dead==false)
        {
            AudioSource.PlayClipAtPoint(deathSFX, transform.position, SoundManager.SFXVolume);
            dead=true;
            // The scoring multiplier caps at 20, so score 100 at multiplier 25 adds 2000, yet the
            // counter keeps rising.
            if(ScoreCounter.ScoreMulti<20)
            {
                ScoreCounter.Score+=score*ScoreCounter.ScoreMulti;
            }
            else
            {
                ScoreCounter.Score+=score*20;
            }
            ScoreCounter.ScoreMulti++;
            // Destroy is deferred to frame end, so the steps below still run.
            Destroy(this.gameObject);
            // Debris is tilted 90 degrees about x.
            rotation.eulerAngles = new Vector3(transform.eulerAngles.x+90, transform.eulerAngles.y, transform.eulerAngles.z);
            if(Debris != null)
            {
            for(int i=0; i < Debris.Length; i++) {
                Instantiate(Debris[i],transform.position, rotation);
            }
            }
            if(child != null)
            {
                child.SendMessage ("Die");
            }
        }
    }
}
