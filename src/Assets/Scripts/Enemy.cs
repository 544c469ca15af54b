/*
 * Serializable pairing of a spawnable prefab with its chance value.
 */
using UnityEngine;
[System.Serializable]
public class Enemy{
	
	public float chance;
	public GameObject prefab;

	public Enemy (GameObject Prefab, float Chance)
	{
		prefab = Prefab;
		chance = Chance;
	}
}
