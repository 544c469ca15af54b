/*
 * Applies the player's saved weapon and ability choices to the Player's Weapon and PlayerPowers
 * components when the scene starts. Each weapon coroutine writes a preset of mode flags and stats
 * into Weapon. The abilities switch on PlayerPowers flags, or the hook on Weapon, and enable the
 * matching icons or effects.
 */
using UnityEngine;
using System.Collections;

public class WeaponsAndPowers : MonoBehaviour
{
    GameObject player;
    Weapon w;
    PlayerPowers p;
    public GameObject[] ammunition;
    public GameObject[] powerFX;
    public int weaponInt;
    public Transform powerIcons;

    void Start()
    {
        player = GameObject.Find("Player");
        w = player.GetComponent<Weapon>();
        p = player.GetComponent<PlayerPowers>();
        // PlayerPrefs.GetInt returns 0 for a missing key, so with no saved choices this picks
        // normal fire, nuke and dash.
        ApplyWeapon(PlayerPrefs.GetInt("WeaponSelect"));
        ApplySpecialAbillities1(PlayerPrefs.GetInt("SpecialAbility1Select"));
        ApplySpecialAbillities2(PlayerPrefs.GetInt("SpecialAbility2Select"));
    }

    /// <summary>
    /// Indices outside 0 to 3 leave the weapon unchanged.
    /// </summary>
    public void ApplyWeapon(int i)
    {
        if (i == 0)
        {
            StartCoroutine("NormalFire");
        }
        if (i == 1)
        {
            StartCoroutine("Destroyer");
        }
        if (i == 2)
        {
            StartCoroutine("FlameThrower");
        }
        if (i == 3)
        {
            StartCoroutine("Laser");
        }
    }

    public void ApplySpecialAbillities1(int i)
    {
        if (i == 0)
        {
            p.canNuke = true;
            powerIcons.GetChild(1).gameObject.SetActive(true);
        }
        if (i == 1)
        {
            w.isHook = true;
            // The hook draws with the line on ammunition[4], and that object is enabled.
            w.hookLine = ammunition[4].GetComponent<LineRenderer>();
            ammunition[4].SetActive(true);
        }
    }

    public void ApplySpecialAbillities2(int i)
    {
        if (i == 0)
        {
            p.canDash = true;
            powerFX[1].SetActive(true);
        }
        if (i == 1)
        {
            p.canShield = true;
            powerIcons.GetChild(0).gameObject.SetActive(true);
            powerFX[0].SetActive(true);
        }
    }
	
    IEnumerator NormalFire()
    {
        // The preset is written one frame later, after the Start methods of objects present at
        // load have run.
        yield return null;
        // Each preset clears the other mode flags, so only one X-key mode is active; the hook is
        // set separately.
        weaponInt = 0;
        w.isNormalFire = true;
        w.isParticleWeapon = false;
        w.isLaser = false;
        w.startFX = w.transform.Find("Weapon").Find("BulletStartFX").gameObject;
        w.bullet = ammunition[0];
        w.cooldown = 0.1f;
        w.damage = 10;
        w.normalFireMaxAngle = 5;
        w.rotationSlow = 0;
    }

    IEnumerator Destroyer()
    {
        yield return null;
        weaponInt = 1;
        w.isNormalFire = true;
        w.isParticleWeapon = false;
        w.isLaser = false;
        w.startFX = w.transform.Find("Weapon").Find("BulletStartFX").gameObject;
        w.bullet = ammunition[1];
        // Destroyer fires 80-damage shots every 0.8 s with no spread, against 10 every 0.1 s for
        // normal fire. Both come to 100 damage per second.
        w.cooldown = 0.8f;
        w.damage = 80;
        w.normalFireMaxAngle = 0;
        w.rotationSlow = 0;
    }

    IEnumerator FlameThrower()
    {
        yield return null;
        weaponInt = 2;
        w.isNormalFire = false;
        w.isParticleWeapon = true;
        w.isLaser = false;
        ammunition[2].SetActive(true);
        // The flame system is active but emits nothing until Weapon.ParticleWeapon raises its
        // emission to emisionRate while X is held.
        ammunition[2].GetComponent<ParticleSystem>().emissionRate = 0;
        w.particleWeapon = ammunition[2].GetComponent<ParticleSystem>();
        w.emisionRate = 1000;
        w.particleWeaponDamage = 1;
        w.rotationSlow = 0;
    }

    IEnumerator Laser()
    {
        yield return null;
        weaponInt = 3;
        w.isNormalFire = false;
        w.isParticleWeapon = false;
        w.isLaser = true;
        w.startFX = w.transform.Find("Weapon").Find("LaserStartFX").gameObject;
        ammunition[3].SetActive(true);
        w.laserDamage = 1.3f;
        w.rotationSlow = 250;
    }
}
