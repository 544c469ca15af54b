/*
 * Drives a UI group whose children are option buttons. On start it restores the saved index for
 * whichever flags are set and highlights that child, and each new choice is written back to
 * PlayerPrefs. ApplySettings later hands the stored index to the WeaponsAndPowers component on the
 * object named "Manager".
 */
using UnityEngine;
using UnityEngine.UI;

public class PartSelector : MonoBehaviour {

	WeaponsAndPowers manager;
	public bool isWeapon;
	public bool isSpecialAbility1;
	public bool isSpecialAbility2;

	public Color selectedColor;

	public int selected;
	// Use this for initialization
	void Start () {
		manager = GameObject.Find("Manager").GetComponent<WeaponsAndPowers>();
		if(isWeapon){
			Select(PlayerPrefs.GetInt("WeaponSelect"));
		}
		if(isSpecialAbility1){
			Select(PlayerPrefs.GetInt("SpecialAbility1Select"));
		}
		if(isSpecialAbility2){
			Select(PlayerPrefs.GetInt("SpecialAbility2Select"));
		}
	}
	
	/// <summary>
	/// Every child's image and first-child text is reset to white before only child r is tinted, so
	/// one entry shows selectedColor. r is used directly as a child index, and each set flag saves
	/// it under its own key.
	/// </summary>
	public void Select(int r){
		foreach(Transform t in transform){
			t.GetComponent<Image>().color = Color.white;
			t.GetChild(0).GetComponent<Text>().color = Color.white;
		}
		selected = r;
		Transform tr = transform.GetChild(selected);
		tr.GetComponent<Image>().color = selectedColor;
		tr.GetChild(0).GetComponent<Text>().color = selectedColor;
		if(isWeapon){
			PlayerPrefs.SetInt("WeaponSelect", selected);
		}
		if(isSpecialAbility1){
			PlayerPrefs.SetInt("SpecialAbility1Select", selected);
		}
		if(isSpecialAbility2){
			PlayerPrefs.SetInt("SpecialAbility2Select", selected);
		}
	}

	public void ApplySettings(){
		if(isWeapon){
			manager.ApplyWeapon(selected);
		}
		if(isSpecialAbility1){
			manager.ApplySpecialAbillities1(selected);
		}
		if(isSpecialAbility2){
			manager.ApplySpecialAbillities2(selected);
		}
	}
}
