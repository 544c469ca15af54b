/*
 * Fades a damage overlay in as the player's health drops and out once the player is dead.
 */
using UnityEngine;
using UnityEngine.UI;
public class HealthImage : MonoBehaviour 
{
    public float lerpSpeed = 0.4f;

    HealthScript hp; //player's healthscript
    
    Image img; // the image component of this gameobject

    void Start ()
    {
        hp = GameObject.Find("Player").GetComponent<HealthScript>();
    
        img = GetComponent<Image>();
    }

	void Update () 
    {    
        if(!hp.dead)
        {    
            Color color = img.color;
            // Target alpha is (50 - health)/100, which is zero at 50 health; the lerp closes 40%
            // of the gap each frame.
            color.a = ((100-hp.health)-50)/100;
            img.color = Vector4.Lerp(img.color, color, lerpSpeed);
        }
        else
        {
            img.color = Vector4.Lerp(img.color, Color.clear, 0.1f);
        }
	}
}
