/*
 * Sends damage to any object its particles hit, if it has ApplyDamage.
 */
using UnityEngine;

public class ParticleColliderWeapon : MonoBehaviour {
public float damage = 1;
	 void OnParticleCollision(GameObject other) {
	 		other.SendMessage("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
	 }
}
