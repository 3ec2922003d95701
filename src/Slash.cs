using UnityEngine;

/// <summary>
/// The attack's hit box: it hurts only for the swing's time after it appears.
/// </summary>
public class Slash : MonoBehaviour {
	public float swingTime = 0.2f;
	private float startTime;

	void Start () {
		startTime = Time.time;
	}

	public bool isActive () {
		return Time.time - startTime < swingTime;
	}
}
