/*
 * Keeps the player's life. Hit subtracts the damage, ignores the from position and has no floor at
 * zero.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public float life = 3f;
	public float maxLife = 3f;

	public float GetLife () {
		return life;
	}

	public float GetMaxLife () {
		return maxLife;
	}

	public void Hit (float damage, Vector3 from) {
		life -= damage;
	}
}
