using UnityEngine;
using System.Collections;

/// <summary>
/// Starts the game: the BoardManager on the same object lays the scene.
/// </summary>
public class GameManager : MonoBehaviour {
	public static GameManager instance = null;

	// Speeds are steps per frame at 60 frames a second.
	public float universalSpeed = 60f;

	void Awake () {
		instance = this;
		GetComponent<BoardManager> ().SetupScene (1);
	}

	// Stops the game for a moment of real time on a hit.
	public void QuickPause () {
		StartCoroutine (Pause ());
	}

	IEnumerator Pause () {
		Time.timeScale = 0f;
		yield return new WaitForSecondsRealtime (0.1f);
		Time.timeScale = 1f;
	}
}
