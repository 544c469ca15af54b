/*
 * The player's weapon: it fires one of three primary modes while X is held and a grappling hook
 * with Z. The isNormalFire, isParticleWeapon and isLaser flags choose the primary mode, and firing
 * stops a second press from starting another loop while one runs. The hook coroutine grabs a body
 * and then, each frame, damps it and pulls it toward the hook until Z is pressed again or the body
 * is gone. Every mode's damage is scaled by multiplier.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Weapon : MonoBehaviour
{
    Transform weapon;
    public bool isNormalFire;
    public GameObject bullet;
    public float damage = 10;
    public float cooldown = 0.1f;
    public float rotationSlow = 100;
    public float normalFireMaxAngle = 40;
    public GameObject startFX;
    public bool firing;

    public bool isLaser;
    public LayerMask mask;
    public LineRenderer laser;
    public GameObject laserHitFX;
    public float laserDamage = 1;
    public float laserRange = 500;
    public AudioClip laserSFX;

    public bool isParticleWeapon;
    public ParticleSystem particleWeapon;
    public float emisionRate;
    public float particleWeaponDamage = 1;
    public AudioClip particleWeaponSFX;

    public bool isHook;
    public Transform hook;
    /// <summary>
    /// True while a body is held; it stops Update from starting another Hook.
    /// </summary>
    bool hookGrabbed;
    public float hookRange = 500;
    public LayerMask hookMask;
    Rigidbody hookedObject;
    public float hookSynchSpeed = 1;
    public float hookReleasePower = 1000;
    public LineRenderer hookLine;
    public float hookDamage;
    public GameObject hookFX;
    public LayerMask hookObjectMask;
    public GameObject hookStartFX;

    /// <summary>
    /// Factor applied to bullet, laser, particle and hook damage.
    /// </summary>
    public int multiplier = 1;

    public Text message;
    public AudioClip[] audioClips;
    public AudioClip hitSFX;

    void Start()
    {
        // The child named Weapon is the origin for rays, bullets and the hook line.
        weapon = transform.Find("Weapon");
        if (isHook)
        {
            hookLine = hook.GetComponent<LineRenderer>();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.X) && !firing)
        {
            // The flags are checked independently, so if more than one is set, each matching
            // coroutine starts on the same press.
            if (isNormalFire)
            {
                StartCoroutine("NormalFire");
            }
            if (isParticleWeapon)
            {
                StartCoroutine("ParticleWeapon");
            }
            if (isLaser)
            {
                StartCoroutine("LaserFire");
            }
        }
        if (Input.GetKeyDown(KeyCode.Z) && !hookGrabbed && isHook)
        {
            StartCoroutine("Hook");
        }
    }

    IEnumerator Hook()
    {
        hookLine.enabled = true;
        hookStartFX.SetActive(true);
        Ray ray = new Ray(weapon.position, transform.forward);
        RaycastHit hit;
        // A sphere of radius 20 makes aiming forgiving. Anything beyond hookRange or outside
        // hookMask counts as a miss.
        if (Physics.SphereCast(ray, 20, out hit, hookRange, hookMask))
        {
            if (hit.rigidbody == null)
            {
                // A body without a Rigidbody gets one with mass 20 and drag 0.3, locked on Z so it
                // cannot leave its z plane.
                Rigidbody r = hit.transform.gameObject.AddComponent<Rigidbody>();
                r.mass = 20;
                r.drag = 0.3f;
                r.constraints = RigidbodyConstraints.FreezePositionZ;
            }
            hookedObject = hit.rigidbody;
            // HookedObject carries the effect, mask and damage to the grabbed body; the damage is
            // hookDamage times multiplier.
            HookedObject ho = hookedObject.gameObject.AddComponent<HookedObject>();
            ho.FX = hookFX;
            ho.damage = hookDamage * multiplier;
            ho.mask = hookObjectMask;
            if(hookedObject.GetComponent<EnemyWeapon>() != null)
            {
                hookedObject.GetComponent<EnemyWeapon>().enabled = false;
            }
            // Grabbing a DebrisParent tells its child to Die.
            if (hookedObject.GetComponent<DebrisParent>() != null && hookedObject.GetComponent<DebrisParent>().child != null)
            {
                hookedObject.GetComponent<DebrisParent>().child.SendMessage("Die");
            }
            hookGrabbed = true;
        }
        else
        {
            // On a miss the message shows for one second. hookGrabbed stays false, so the loop
            // below is skipped and the cleanup runs.
            message.GetComponent<Text>().enabled = true;
            message.text = "Invalid Target";
            hookStartFX.SetActive(false);
            hookLine.enabled = false;
            yield return new WaitForSeconds(1);
            message.GetComponent<Text>().enabled = false;
        }

        bool firstLoop = true;
        while (hookGrabbed)
        {
            // A destroyed body compares equal to null, so losing it ends the loop.
            if (hookedObject == null)
            {
                hookGrabbed = false;
            }
            else
            {
                hookLine.SetPosition(0, weapon.position);
                hookLine.SetPosition(1, hookedObject.worldCenterOfMass);

                Vector2 hls = hookLine.material.mainTextureScale;
                // The texture scale follows the line length, so the pattern repeats once per 500
                // units: a 250-unit line gets 0.5.
                hls.x = Vector3.Distance(weapon.position, hookedObject.position) / 500;
                hookLine.material.mainTextureScale = hls;

                // Both impulses are multiplied by mass, so the change in velocity does not depend
                // on mass. The first removes a third of the current velocity each frame. The
                // second adds hookSynchSpeed times the offset from hook, which acts like a damped
                // spring.
                Vector3 dir = -hookedObject.velocity;
                hookedObject.AddForce(dir / 3 * hookedObject.mass, ForceMode.Impulse);
                dir = hookedObject.position - hook.position;
                hookedObject.AddForce(-dir * hookSynchSpeed * hookedObject.mass, ForceMode.Impulse);

                // firstLoop skips the frame the hook was fired in, where GetKeyDown(Z) is still
                // true and would release at once.
                if (Input.GetKeyDown(KeyCode.Z) && !firstLoop)
                {
                    // Release adds a velocity of hookReleasePower along forward. Clearing
                    // hookedObject ends the loop on the next frame.
                    hookedObject.AddForce(transform.forward * hookReleasePower * hookedObject.mass, ForceMode.Impulse);
                    hookedObject = null;
                }
                firstLoop = false;
                yield return null;
            }
        }
        hookStartFX.SetActive(false);
        hookLine.enabled = false;
        hookGrabbed = false;
    }

    IEnumerator NormalFire()
    {
        firing = true;
        // Fires once per cooldown while X is held. The release is only seen after the wait, so
        // firing stays true up to cooldown seconds after letting go.
        while (Input.GetKey(KeyCode.X))
        {
            Fire();
            yield return new WaitForSeconds(cooldown);
        }
        firing = false;
    }

    IEnumerator ParticleWeapon()
    {
        firing = true;
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().clip = particleWeaponSFX;
        GetComponent<AudioSource>().volume = SoundManager.SFXVolume;
        GetComponent<AudioSource>().Play();

        // Emission runs only during the hold and drops back to 0 on release. Damage is rewritten
        // every frame, so multiplier changes apply mid-hold.
        particleWeapon.emissionRate = emisionRate;
        ParticleColliderWeapon w = particleWeapon.GetComponent<ParticleColliderWeapon>();
        while (Input.GetKey(KeyCode.X))
        {
            w.damage = particleWeaponDamage * multiplier;
            yield return null;
        }
        particleWeapon.emissionRate = 0;

        GetComponent<AudioSource>().Stop();

        firing = false;
    }

    IEnumerator LaserFire()
    {
        firing = true;
        laser.enabled = true;
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().clip = laserSFX;
        GetComponent<AudioSource>().volume = SoundManager.SFXVolume;
        GetComponent<AudioSource>().Play();

        int lastHit = 0;
        while (Input.GetKey(KeyCode.X))
        {
            // Restarting StartFX every frame keeps the muzzle flash visible for the whole beam.
            StopCoroutine("StartFX");
            StartCoroutine("StartFX");
            Ray ray = new Ray(weapon.position, transform.forward);
            laser.SetPosition(0, ray.origin);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, laserRange, mask))
            {
                laser.SetPosition(1, hit.point);
                // Damage is sent every frame the beam hits, so at 60 frames per second,
                // laserDamage 1.3 with multiplier 1 gives 78 per second. Objects without
                // ApplyDamage ignore the message.
                hit.transform.SendMessage("ApplyDamage", laserDamage * multiplier, SendMessageOptions.DontRequireReceiver);
                laserHitFX.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
                laserHitFX.transform.position = hit.point;
                laserHitFX.transform.rotation = transform.rotation;

                // lastHit counts hitting frames, and an Enemy hit passes the check once it reaches
                // 6. The sound plays on the 7th hitting frame and then every 6th. Non-enemy hits
                // keep counting, so the next enemy hit after them plays at once.
                if (lastHit > 5 && hit.collider.tag == "Enemy")
                {
                    AudioSource.PlayClipAtPoint(hitSFX, transform.position, SoundManager.SFXVolume * 2);
                    lastHit = 0;
                }
                lastHit++;

                Vector2 sc = laser.GetComponent<Renderer>().material.mainTextureScale;
                // The beam uses the same 500-unit tiling as the hook line.
                sc.x = Vector3.Distance(ray.origin, hit.point) / 500;
                laser.GetComponent<Renderer>().material.mainTextureScale = sc;
            }
            else
            {
                // On a miss the beam ends at laserRange and the hit particles stop.
                laser.SetPosition(1, ray.GetPoint(laserRange));
                laserHitFX.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
                Vector2 sc = laser.GetComponent<Renderer>().material.mainTextureScale;
                sc.x = Vector3.Distance(ray.origin, ray.GetPoint(laserRange)) / 500;
                laser.GetComponent<Renderer>().material.mainTextureScale = sc;
            }
            Vector2 offset = laser.GetComponent<Renderer>().material.mainTextureOffset;
            // Shifting the offset by -0.02 each frame animates the texture along the beam.
            offset.x += -0.02f;
            laser.GetComponent<Renderer>().material.mainTextureOffset = offset;
            yield return null;
        }

        laser.enabled = false;
        laserHitFX.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        firing = false;

        GetComponent<AudioSource>().Stop();
    }

    void Fire()
    {
        // Stopping first restarts the 0.05 s flash for each shot, so an earlier flash cannot
        // switch it off early.
        StopCoroutine("StartFX");
        StartCoroutine("StartFX");
        AudioSource.PlayClipAtPoint(audioClips[0], transform.position, SoundManager.SFXVolume);
        Quaternion rot = weapon.rotation;
        // Adds a random roll of up to normalFireMaxAngle degrees either way around z as spread.
        // With 5, shots leave within a 10-degree fan.
        rot.eulerAngles += new Vector3(0, 0, Random.Range(-normalFireMaxAngle, normalFireMaxAngle));
        GameObject b = Instantiate(bullet, weapon.position, rot) as GameObject;
        b.GetComponent<Bullet>().Damage = damage * multiplier;
    }

    IEnumerator StartFX()
    {
        startFX.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        startFX.gameObject.SetActive(false);
    }
}
