/*
 * A pickup crate that lives for timer seconds, breaks once it comes within 5 units of a masked
 * surface on the planet side, and gives the player one random reward on contact. Start finds the
 * UI power icons, the planet and the player's PlayerPowers. FixedUpdate and the timer coroutine
 * both end the crate through Die. OnTriggerEnter runs Drops, which calls Die first and then builds
 * the reward and a floating TextAfterDeath label at the crate's position.
 */
using UnityEngine;
using System.Collections;

public class AirDrop : MonoBehaviour
{

    public Transform powerIcons;
    Transform planet;
    Transform player;
    PlayerPowers pw;

    public AudioClip sfx;
    public GameObject FX;
    public GameObject Sentry;
    public DamageMultiplier dm;
    public LayerMask mask;

    /// <summary>
    /// Seconds before an uncollected crate removes itself; startTimer reads it once when it begins,
    /// so a later change does not affect that run.
    /// </summary>
    public float timer = 60;

    // Use this for initialization
    void Start()
    {
        StartCoroutine("startTimer");
        powerIcons = GameObject.Find("UI").transform.Find("Canvas").Find("PlayScreen").Find("PowerIcons");
        planet = GameObject.Find("Planet01").transform;
        player = GameObject.Find("Player").transform;
        pw = player.GetComponent<PlayerPowers>();
    }

    IEnumerator startTimer()
    {
        yield return new WaitForSeconds(timer);
        Die();
    }

    void FixedUpdate()
    {
        // Points from the crate toward the planet centre, so the 5-unit ray only detects surfaces
        // on the planet side.
        Vector3 relativePos = -(transform.position - planet.position);
        RaycastHit hit;
        if (Physics.Raycast(transform.position, relativePos, out hit, 5f, mask)) { Die(); }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            Drops();
            AudioSource.PlayClipAtPoint(sfx, transform.position, SoundManager.SFXVolume);
        }
    }

    void Drops()
    {
        // Destroy takes effect at the end of the frame, so the transform can still be read for the
        // spawns below.
        Die();
        bool dropped = false;
        // Rolls until it lands on an allowed reward: 0 and 1 need the player to be able to take
        // shields or nukes, while 2, 3 and 4 have no condition. Each pass therefore has at least a
        // three-in-five chance of ending the loop.
        while (!dropped)
        {
            int rand = Random.Range(0, 5);
            if (rand == 0 && pw.canShield)
            {
                dropped = true;
                GameObject text = Instantiate(Resources.Load("TextAfterDeath"), transform.position, transform.rotation) as GameObject;
                text.transform.Translate(transform.up * 100);
                pw.shieldAmmount += 1;
                pw.UpdatePowerUps();
                text.GetComponent<TextAfterDeath>().text = "Shield +1";
            }
            if (rand == 1 && pw.canNuke)
            {
                dropped = true;
                GameObject text = Instantiate(Resources.Load("TextAfterDeath"), transform.position, transform.rotation) as GameObject;
                text.transform.Translate(transform.up * 100);
                pw.nukeAmmount += 1;
                pw.UpdatePowerUps();
                text.GetComponent<TextAfterDeath>().text = "Nuke +1";
            }
            if (rand == 2)
            {
                dropped = true;
                GameObject text = Instantiate(Resources.Load("TextAfterDeath"), transform.position, transform.rotation) as GameObject;
                text.transform.Translate(transform.up * 100);
                // The integer range excludes its upper bound, so 2 or 3 sentries are spawned, and
                // each is owned by the player.
                int random = Random.Range(2, 4);
                for (int i = 0; i < random; i++)
                {
                    GameObject sentry = Instantiate(Sentry, transform.position, Quaternion.identity) as GameObject;
                    sentry.GetComponent<Sentry>().owner = player;
                }
                text.GetComponent<TextAfterDeath>().text = "Sentry +" + random;
            }
            if (rand == 3)
            {
                dropped = true;
                GameObject text = Instantiate(Resources.Load("TextAfterDeath"), transform.position, transform.rotation) as GameObject;
                text.transform.Translate(transform.up * 100);
                Instantiate(Resources.Load("AsteroidDrop"), player.position, Quaternion.identity);
                text.GetComponent<TextAfterDeath>().text = "Asteroid rain!";
            }
            if (rand == 4)
            {
                dropped = true;
                GameObject text = Instantiate(Resources.Load("TextAfterDeath"), transform.position, transform.rotation) as GameObject;
                text.transform.Translate(transform.up * 100);
                dm = powerIcons.Find("DamageMultiplier").GetComponent<DamageMultiplier>();
                dm.gameObject.SetActive(true);
                // Stopping and restarting the coroutine by name resets its countdown.
                // AddMultiplier raises multiplier before its first yield, so the label already
                // shows the new value; for example, x2 becomes x3 on a second pickup.
                dm.StopCoroutine("AddMultiplier");
                dm.StartCoroutine("AddMultiplier");
                text.GetComponent<TextAfterDeath>().text = "Damage x" + dm.multiplier;
            }
        }
    }

    void Die()
    {
        Destroy(gameObject);
        Instantiate(FX, transform.position, transform.rotation);
    }
}
