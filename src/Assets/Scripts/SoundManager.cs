/*
 * Loads the saved music and effect volumes into statics that other scripts read, such as Weapon
 * for its sound effects. It plays randomly chosen songs back to back, and Update reapplies
 * MFXVolume every frame so changes to it take effect at once.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
    public static float SFXVolume;
    public static float MFXVolume;
    public AudioClip[] songs;
    
    void Start()
    {
        SFXVolume = PlayerPrefs.GetFloat("SFXVolume");
        MFXVolume = PlayerPrefs.GetFloat("MFXVolume");
        GetComponent<AudioSource>().volume = MFXVolume;
        StartCoroutine("PlayMusic");
    }

    void Update()
    {
        GetComponent<AudioSource>().volume = MFXVolume;
    }

    IEnumerator PlayMusic()
    {
        int random = Random.Range(0, songs.Length);
        GetComponent<AudioSource>().clip = songs[random];
        GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(songs[random].length);
        StartCoroutine("PlayMusic");
    }
}
