/*
 * Tracks an enemy's health. Damage arrives through ApplyDamage, from its own collisions or from
 * other objects' SendMessage calls. When health reaches zero, Die runs once: it shows the score
 * text, plays a random explosion clip, adds to the shared ScoreCounter and spawns effects.
 */
using UnityEngine;

public class NPCHealth : MonoBehaviour {

	public float Health = 100;
	public float CrashDamageToItself = 20;
	public float CrashDamageToPlayer = 50;
	public float CrashDamageToObjects = 20;
	public int score = 25;
	public AudioClip[] explSFX;
	public Transform graphic;
	public GameObject deathGraphic;
	public GameObject FX01;
	public GameObject[] healthLowFX;
	public float healthPercentageLow = .6f;
	private float maxHealth;
	private bool dead;
	void Start(){
		// Captures the inspector value, so the low-health threshold is a fraction of the starting
		// health.
		maxHealth = Health;
	}
	void Update(){
		transform.position = new Vector3(transform.position.x, transform.position.y, 0);
	}
	void Die () {
		dead = true;
		GameObject TextAfterDeath = Instantiate(Resources.Load("TextAfterDeath"), transform.position, transform.rotation) as GameObject;
		TextAfterDeath.transform.Translate(transform.up * 10);
		TextAfterDeath.GetComponent<TextAfterDeath>().text = (score * ScoreCounter.ScoreMulti).ToString();
		TextAfterDeath.GetComponent<TextAfterDeath>().size = 6;
		AudioSource.PlayClipAtPoint(explSFX[Random.Range(0, explSFX.Length)], transform.position, SoundManager.SFXVolume);
		
		// Only the multiplier used for points is capped at 20, while ScoreMulti itself keeps
		// rising. For example, score 25 with ScoreMulti 30 adds 500.
		if(ScoreCounter.ScoreMulti<20){
			ScoreCounter.Score += score * (ScoreCounter.ScoreMulti);
		}else{
			ScoreCounter.Score += score * 20;
	
		}
		
		ScoreCounter.ScoreMulti++;
		Instantiate(FX01, transform.position, transform.rotation);
	 	Destroy(gameObject);
		if(deathGraphic!=null){
			if(graphic) {
				Instantiate(deathGraphic, graphic.position, graphic.rotation);
			}else{
				Instantiate(deathGraphic, transform.position, transform.rotation);
			}
		}
	}

	// Subtract health from the character
	void ApplyDamage (float Damage) {

		Health -= Damage;
		// If the character is dead, destroy it!
		if (Health < 0 || Health == 0) {
			// dead stops a second Die when more damage lands at or below zero health.
			if(!dead){
				Die();
			}
		}

		// With the defaults of 100 health and .6, the low-health effects switch on once health
		// falls below 60.
		if(Health < maxHealth * healthPercentageLow){
			for(var x = 0; x < healthLowFX.Length; x++){
            	healthLowFX[x].SetActive(true);
			}
		}
	}
	void OnCollisionEnter(Collision hit) {
		string hitTag = hit.gameObject.tag;
		if (hitTag == "Player") {
			ApplyDamage(CrashDamageToItself);
			// This SendMessage omits DontRequireReceiver, so the player object is expected to have
			// an ApplyDamage receiver.
			hit.transform.SendMessage("ApplyDamage", CrashDamageToPlayer);
		}else if (hitTag == "Enemy" || hitTag == "Debris" || hitTag == "World" || hitTag == "Rocket") {
			
		}else{
			// Enemy, Debris, World and Rocket hits were ignored above. Any other tag costs the
			// same self damage, and the other object takes CrashDamageToObjects only if it has a
			// receiver.
			ApplyDamage(CrashDamageToItself);
			hit.transform.SendMessage("ApplyDamage", CrashDamageToObjects, SendMessageOptions.DontRequireReceiver);
		}
	}
}
