using UnityEngine;

public class SoundManager : MonoBehaviour {
	public static SoundManager instance = null;
	public AudioSource efxSource;

	void Awake () {
		instance = this;
	}

	public void PlaySingle (AudioClip clip) {
		efxSource.clip = clip;
		efxSource.pitch = 1f;
		efxSource.Play ();
	}

	// Plays the clip at a pitch a little off 1, so that repeated sounds vary.
	public void RandomizeSfx (AudioClip clip) {
		efxSource.clip = clip;
		efxSource.pitch = Random.Range (.95f, 1.05f);
		efxSource.Play ();
	}
}
