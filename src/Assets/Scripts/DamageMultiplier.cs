/*
 * A timed damage bonus for the player's Weapon. Each AddMultiplier run raises multiplier by one,
 * copies it to the weapon, and counts cur down from 100 by decrease per frame while showing the
 * slider and label; at the end it resets both values to 1. Start runs it once, so the bonus begins
 * at x2, and at the default 0.1 a run lasts 1000 frames.
 */
using UnityEngine;
using System.Collections;

public class DamageMultiplier : MonoBehaviour
{

    Weapon weapon;
    public UnityEngine.UI.Text text;
    public UnityEngine.UI.Slider slider;

    public int multiplier = 1;
    public float cur = 100f;
    public float decrease = 0.1f;
    // Use this for initialization
    void Start()
    {
        weapon = GameObject.Find("Player").GetComponent<Weapon>();
        StartCoroutine("AddMultiplier");
    }

    IEnumerator AddMultiplier()
    {
        weapon = GameObject.Find("Player").GetComponent<Weapon>();
        multiplier += 1;
        slider.gameObject.SetActive(true);
        weapon.multiplier = multiplier;
        cur = 100f;

        while (cur > 0)
        {
            cur -= decrease;
            text.text = "Damage x" + multiplier;
            slider.value = cur;
            yield return null;
        }
        slider.gameObject.SetActive(false);
        multiplier = 1;
        weapon.multiplier = multiplier;
    }
}
