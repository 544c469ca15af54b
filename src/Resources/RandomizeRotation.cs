/*
 * Gives an object a random starting rotation on one Euler axis, chosen by axis (1 = x, 2 = y, 3 =
 * z), and keeps the other two angles. With useFourRotations the angle is 0, 90, 180 or 270.
 * Otherwise it is a whole degree from 0 to 359, because the integer Random.Range excludes its
 * maximum.
 */
using UnityEngine;

public class RandomizeRotation : MonoBehaviour {

	public bool useFourRotations;
	public int axis = 2;

	void Start () {
	Quaternion R = transform.rotation;
	var a = 0;
	if(useFourRotations){
		if(axis == 1){
		a = Random.Range(0, 4);
		if(a == 0){
			// Unlike the other cases, this one zeroes z as well as x.
			R.eulerAngles = new Vector3(0, R.eulerAngles.y, 0);
		}
		if(a == 1){
			R.eulerAngles = new Vector3(90, R.eulerAngles.y, R.eulerAngles.z);
		}
		if(a == 2){
			R.eulerAngles = new Vector3(180, R.eulerAngles.y, R.eulerAngles.z);
		}
		if(a == 3){
			R.eulerAngles = new Vector3(270, R.eulerAngles.y, R.eulerAngles.z);
		}
		}
		if(axis == 2){
		a = Random.Range(0, 4);
		if(a == 0){
			R.eulerAngles = new Vector3(R.eulerAngles.x, 0, R.eulerAngles.z);
		}
		if(a == 1){
			R.eulerAngles = new Vector3(R.eulerAngles.x, 90, R.eulerAngles.z);
		}
		if(a == 2){
			R.eulerAngles = new Vector3(R.eulerAngles.x, 180, R.eulerAngles.z);
		}
		if(a == 3){
			R.eulerAngles = new Vector3(R.eulerAngles.x, 270, R.eulerAngles.z);
		}
		}
		if(axis == 3){
		a = Random.Range(0, 4);
		if(a == 0){
			R.eulerAngles = new Vector3(R.eulerAngles.x, R.eulerAngles.y, 0);
		}
		if(a == 1){
			R.eulerAngles = new Vector3(R.eulerAngles.x, R.eulerAngles.y, 90);
		}
		if(a == 2){
			R.eulerAngles = new Vector3(R.eulerAngles.x, R.eulerAngles.y, 180);
		}
		if(a == 3){
			R.eulerAngles = new Vector3(R.eulerAngles.x, R.eulerAngles.y, 270);
		}
	}}else{
		a = Random.Range(0, 360);
		if(axis == 1){
		R.eulerAngles = new Vector3(a, R.eulerAngles.y, R.eulerAngles.z);
		}
		if(axis == 2){
		R.eulerAngles = new Vector3(R.eulerAngles.x, a, R.eulerAngles.z);
		}
		if(axis == 3){
		R.eulerAngles = new Vector3(R.eulerAngles.x, R.eulerAngles.y, a);
	}}
	
	// If axis is any other value, R is unchanged and the current rotation is reapplied.
	transform.localRotation = R;
	}
}
