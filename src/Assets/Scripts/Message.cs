/*
 * One-time notice dismissed with Return; a PlayerPrefs flag under saveTypeName keeps it hidden on
 * later runs.
 */
using UnityEngine;

public class Message : MonoBehaviour {
	public string saveTypeName;

    void Start()
    {
        if(PlayerPrefs.GetInt(saveTypeName)==1)
        {
            gameObject.SetActive(false);
        }
    }

	void Update()
    {
        if(Input.GetKeyDown(KeyCode.Return))
        {
            PlayerPrefs.SetInt(saveTypeName, 1);
            gameObject.SetActive(false);
        }
	}
}
