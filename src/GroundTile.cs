using UnityEngine;

/// <summary>
/// A tile of the board. It breaks when its damage reaches its resistance, and holds bonuses and
/// one enemy at a time.
/// </summary>
public class GroundTile : MonoBehaviour {
	public int resistance = 1;
	private int damage;

	public void UpdateDamage (int value) {
		damage += value;
		if (damage >= resistance) {
			// The bonuses on it are its children and go with it.
			GameManager.instance.GetComponent<BoardManager> ().AddWoodGround (transform.position);
			Destroy (gameObject);
		}
	}

	public void AddBonus (GameObject bonus) {
		GameObject instance = Instantiate (bonus, transform.position, Quaternion.identity) as GameObject;
		instance.transform.SetParent (transform);
	}

	public bool AddBombino (GameObject enemy) {
		return AddEnemy (enemy);
	}

	public bool AddBarilabomb (GameObject enemy) {
		return AddEnemy (enemy);
	}

	public bool AddMinouche (GameObject enemy) {
		return AddEnemy (enemy);
	}

	// Refuses when an enemy already stands on the tile.
	bool AddEnemy (GameObject enemy) {
		Bounds bounds = GetComponent<Collider2D> ().bounds;
		foreach (GameObject other in GameObject.FindGameObjectsWithTag ("Enemy")) {
			if (bounds.Contains (other.transform.position)) return false;
		}
		Instantiate (enemy, transform.position, Quaternion.identity);
		return true;
	}
}
