using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the bombs: their components, the spawn, the draw order and falling into holes.
/// </summary>
public abstract class Enemy : MonoBehaviour {
	// The top row of the board (y 8 on the 18 x 9 board) is the wall: enemies walk up to y 7.
	public const float WALL_TOP_Y = 7f;

	protected Animator animator;
	protected SpriteRenderer spriteRenderer;
	protected Material baseMaterial;
	protected BoxCollider2D boxCollider;

	protected bool die;
	protected bool fall;
	protected bool spawn;
	protected bool facingRight = true;
	private float fallTime;

	protected virtual void Start () {
		spriteRenderer = GetComponent<SpriteRenderer> ();
		baseMaterial = spriteRenderer.material;
		boxCollider = GetComponent<BoxCollider2D> ();
	}

	// A slash does nothing for the first 0.5 s.
	protected IEnumerator Spawn () {
		spawn = true;
		yield return new WaitForSeconds (0.5f);
		spawn = false;
	}

	protected void Flip () {
		facingRight = !facingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}

	// The lower on screen, the nearer it is drawn.
	protected void UpdateSortingLayer () {
		spriteRenderer.sortingOrder = (int)(-transform.position.y * 100f);
	}

	protected bool CanFall (Vector2 point) {
		foreach (GameObject ground in GameObject.FindGameObjectsWithTag ("Ground")) {
			if (ground.GetComponent<Collider2D> ().bounds.Contains (point)) return false;
		}
		return true;
	}

	/// <summary>
	/// A box that stands on no tile starts the fall, which the next Update runs.
	/// </summary>
	protected bool DetectFall (BoxCollider2D box) {
		if (GetGrounds (box).Length == 0) fall = true;
		return fall;
	}

	// Drops into the hole for half a second, then dies.
	protected void UpdateFall () {
		fallTime += Time.deltaTime;
		transform.position = transform.position + new Vector3 (0f, -Time.deltaTime);
		if (fallTime >= 0.5f) DieByFall ();
	}

	protected GameObject[] GetGrounds (BoxCollider2D box) {
		List<GameObject> grounds = new List<GameObject> ();
		foreach (GameObject ground in GameObject.FindGameObjectsWithTag ("Ground")) {
			if (ground.GetComponent<Collider2D> ().bounds.Intersects (box.bounds)) grounds.Add (ground);
		}
		return grounds.ToArray ();
	}

	protected abstract void DieByFall ();
}
