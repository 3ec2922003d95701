/*
 * Shakes the camera around the position it held at Start: CameraShake sets a countdown, and Update
 * offsets the camera randomly within shakeAmount until it ends, then snaps back.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

	public float shakeAmount = .7f;
	float shakeDuration;
	Vector3 initialPosition;
	
	void Start () {
		initialPosition = transform.position;
	}
	
	public void CameraShake(float duration, float amount = 0.7f){
		shakeAmount = amount;
		// A running shake keeps its duration, but the new amount applies at once.
		if(shakeDuration <= 0f)
			shakeDuration = duration;
	}
	
	void Update(){
		if(shakeDuration > 0f) { 
			Vector3 newPos = Random.insideUnitCircle * shakeAmount;
			newPos.z = 0f;

			transform.position = initialPosition + newPos;
			shakeDuration -= Time.deltaTime;
		} else {
			transform.position = initialPosition;
			shakeDuration = 0f;
		}
	}
}
