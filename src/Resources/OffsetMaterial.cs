/*
 * Scrolls the renderer's material instance by adding both speeds to its main texture offset each
 * frame.
 */
using UnityEngine;

public class OffsetMaterial : MonoBehaviour {
	private Material mat;
	public float verticalSpeed;
	public float horizontalSpeed = .1f;
	void Start () {
		mat = GetComponent<Renderer>().material;
	}
	
	void Update(){
		Vector2 tempOffset = mat.mainTextureOffset;
		tempOffset = new Vector2(tempOffset.x + horizontalSpeed, tempOffset.y + verticalSpeed);
		mat.mainTextureOffset = tempOffset;
	}
	
}
