/*
 * Handles three player powers, each gated by its can flag. C dashes forward, C also raises a
 * shield while charges remain, and Z spawns a nuke while charges remain. Each action runs as a
 * coroutine that spends a charge or sets a busy flag, updates its UI counter, and clears the flag
 * after a wait. The shield sets HealthScript.Invincible for its duration. The dash eases the
 * Control component's graphicChilds toward dashColor and back to their oldColor entries.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerPowers : MonoBehaviour {
	private Control c;
	private HealthScript h;
	public bool canDash;
	public float dashDistance = 250;
	public GameObject dashFX;
	private bool dashing;
	public float dashCooldown = 1;
	public Color dashColor;
	public LayerMask dashMask;
	public AudioClip dashSFX;
	
	public bool canShield;
	public int shieldAmmount = 2;
	public Text shieldIconText;
	public GameObject shield;
	public float shieldLenght;
	private bool shieldActive;
	public AudioClip shieldFX;
	
	public bool canNuke;
	public int nukeAmmount = 2;
	public GameObject nuke;
	public Text nukeIconText;
	private bool nukeOnCooldown;

	void Start () {
		c = GetComponent<Control>();
		h = GetComponent<HealthScript>();
		UpdatePowerUps();
	}
	
	/// <summary>
	/// Public so other code can refresh both counters after the amounts change. Start calls it once
	/// for the initial values.
	/// </summary>
	public void UpdatePowerUps () {
		shieldIconText.text = shieldAmmount.ToString();
		nukeIconText.text = nukeAmmount.ToString();
	}
	
	void Update () {

		if(canDash){
		if(Input.GetKeyDown(KeyCode.C) && !dashing){
			StartCoroutine("Dash");
		}

			if(dashing){
				for(var x = 0; x < c.graphicChilds.Length; x++){
					if (c.graphicChilds[x].GetComponent<Renderer>().material!=null){
						Material rendC;
						rendC = c.graphicChilds[x].GetComponent<Renderer>().material;
						// A Lerp of .1 per frame closes a tenth of the remaining gap, so the tint
						// eases in rather than snapping.
						rendC.color = Color.Lerp(rendC.color, dashColor, .1f);
					}
				}
			}else{

				for(var x = 0; x < c.graphicChilds.Length; x++){
					if (c.graphicChilds[x].GetComponent<Renderer>().material!=null){
						Material rendC;
						rendC = c.graphicChilds[x].GetComponent<Renderer>().material;
						rendC.color = Color.Lerp(rendC.color, c.oldColor[x], .1f);
					}
				}
			}
		}
		if(canShield){
		if(Input.GetKeyDown(KeyCode.C) && shieldActive == false && shieldAmmount > 0){
			StartCoroutine("Shield");
		}
		}
		
		if(canNuke){
		if(Input.GetKeyDown(KeyCode.Z) && nukeAmmount > 0 && nukeOnCooldown == false){
			StartCoroutine("Nuke");
		}
		}
	}

	IEnumerator Nuke() {
        // nukeOnCooldown blocks another Z press for the 3 second wait, whatever the remaining
        // count.
        nukeOnCooldown = true;
        nukeAmmount--;
        
		nukeIconText.text = nukeAmmount.ToString();
		GameObject N = Instantiate(nuke, transform.position, Quaternion.identity) as GameObject;
		N.GetComponent<AudioSource>().volume = SoundManager.SFXVolume;
		yield return new WaitForSeconds(3);
		nukeOnCooldown = false;
	}
	IEnumerator Shield() {
		AudioSource.PlayClipAtPoint(shieldFX, transform.position, SoundManager.SFXVolume);
		shieldActive = true;
		shieldAmmount--;
		shieldIconText.text = shieldAmmount.ToString();
		h.Invincible = true;
		// The fades are started by name so that FadeToClear can stop FadeToWhite by that same
		// name.
		StartCoroutine("FadeToWhite");
		yield return new WaitForSeconds(shieldLenght);
		h.Invincible = false;
		StartCoroutine("FadeToClear");
		shieldActive = false;
	}
	
	 IEnumerator Dash() {
		dashing = true;
		AudioSource.PlayClipAtPoint(dashSFX, transform.position, SoundManager.SFXVolume);
		dashFX.GetComponent<ParticleSystem>().Play();
		RaycastHit hit;
		// The dash stops 7 units short of the first dashMask hit within dashDistance. For a hit at
		// 50 units it moves 43; with no hit it moves the full distance.
		if (Physics.Raycast (transform.position, transform.forward,out hit, dashDistance, dashMask)) {
			transform.Translate(Vector3.forward * (hit.distance-7));
	    	}else{
	    		transform.Translate(Vector3.forward * dashDistance);
	    	}
	    	// dashing stays true through dashCooldown, which keeps the dash tint and blocks a new
	    	// dash.
	    	yield return new WaitForSeconds(dashCooldown);
		dashing = false;
    }
    
    IEnumerator FadeToWhite() {
    	// Each frame closes a 3 * deltaTime share of the gap, and the loop ends once the tint
    	// compares equal to white.
    	while(shield.GetComponent<Renderer>().material.GetColor("_TintColor")!= Color.white) {
    	Color color = shield.GetComponent<Renderer>().material.GetColor("_TintColor");
		color = Color.Lerp(color, Color.white, 3 * Time.deltaTime);
		shield.GetComponent<Renderer>().material.SetColor("_TintColor", color);
		yield return null;
		}
	}
	
	IEnumerator FadeToClear() {
		StopCoroutine("FadeToWhite");
		while(shield.GetComponent<Renderer>().material.GetColor("_TintColor")!= Color.clear) {
    	Color color = shield.GetComponent<Renderer>().material.GetColor("_TintColor");
		color = Color.Lerp(color, Color.clear, 3 * Time.deltaTime);
		shield.GetComponent<Renderer>().material.SetColor("_TintColor", color);
		yield return null;
		}
	}
}
