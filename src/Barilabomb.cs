/*
 * Stationary barrel enemy that fires a cannonball on a timer, starts falling when the ground below
 * gives way, and explodes about two seconds after a sword slash. Update counts attackTime down
 * and, each time it expires, either sets the fall animation or runs Shoot; the fall and die flags
 * inherited from Enemy gate every branch. A slash calls Die, whose AddExplosion coroutine flashes
 * white, waits, damages the player and nearby ground, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class Barilabomb : Enemy {
	private Vector2 direction;
	private bool canMove;
	public GameObject ExplosionWhenDie;
	public GameObject cannonball;
	public GameObject fallCollision;

	public float speed = 0.03f;
	public float startDirectionTime = 2.0f;
	private float directionTime = -0.15f;
	public float timeBetweenAttack = 2.0f;
	public float attackTime = 2.0f;

	private BoxCollider2D fallCollisionBox2D;
	private Vector2 knockbackDirection;
	private float knockbackTime;

	public AudioClip soundSpawn;
	public AudioClip soundExplode;
	public AudioClip soundFire;

	public Material whiteMaterial;
	public AudioClip hitSound;

	// Use this for initialization
	protected override void Start () {
		animator = GetComponent<Animator> ();
		// Adds up to one second to the attack period, so with the default 2 each barrel fires
		// every 2 to 3 seconds and barrels spawned together drift out of step.
		timeBetweenAttack += Random.value;
		base.Start ();

		fallCollisionBox2D = fallCollision.GetComponent<BoxCollider2D>();
		StartCoroutine (Spawn());

		UpdateSortingLayer ();
		SoundManager.instance.RandomizeSfx (soundSpawn);
	}
	
	// Update is called once per frame
	void Update () {
		if (fall) {
			UpdateFall ();
			return;
		}
		
		if (!die) {
			if (attackTime <= 0f) {
				attackTime = timeBetweenAttack;
				// In this Update the fall check runs only when the timer expires, not every frame.
				if (DetectFall (fallCollisionBox2D)) {
					animator.SetBool ("fall", true);
				} else {
					StartCoroutine (Shoot ());
				}
			} else {
				attackTime -= Time.deltaTime;
			}
		}
	}

	protected void UpdateMove() {
		if (DetectFall (fallCollisionBox2D)) {
			animator.SetBool ("fall", true);
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (!die && !spawn) {
			if (other.tag == "Player") {

			}
			if (other.tag == "Attack") {
				Debug.Log ("Contact by attack");
				if (other.GetComponent<Slash> ().isActive ()) {
					SoundManager.instance.PlaySingle(hitSound);
					spriteRenderer.material = whiteMaterial;
					if(Camera.main.GetComponent<CameraManager>()) {
						Camera.main.GetComponent<CameraManager>().CameraShake(Time.fixedDeltaTime,0.1f);
					}
					GameManager.instance.QuickPause();
					Debug.Log ("Die by attack");
					Die ();
				}
			}
		}
	}

	IEnumerator Shoot(){
		animator.SetTrigger ("shoot");
		SoundManager.instance.RandomizeSfx (soundFire);

		yield return new WaitForSeconds (0.2f);

		// Spawned 0.2 seconds after the trigger and 0.2 units above the barrel; the shot is not
		// parented, so it outlives the barrel.
		Instantiate (cannonball, new Vector3 (transform.position.x, transform.position.y + 0.2f, 0f), Quaternion.identity);

		yield return null;
	}

	protected override void DieByFall(){
		Destroy (this.gameObject);
	}

	protected void Die(){
		// Setting die stops the attack timer in Update and blocks further slash hits in
		// OnTriggerEnter2D.
		die = true;

		animator.SetTrigger ("Die");

		StartCoroutine (AddExplosion());
	}

	IEnumerator AddExplosion(){
		yield return new WaitForSeconds (0.1f);
		spriteRenderer.material = baseMaterial;

		yield return new WaitForSeconds (1.9f);

		// A barrel that started falling during the two-second fuse skips the blast, sound and
		// damage; only the final Destroy below runs.
		if (!fall) {
			SoundManager.instance.RandomizeSfx (soundExplode);

			// ADD explosion
			GameObject explosion = Instantiate (ExplosionWhenDie, new Vector3 (transform.position.x, transform.position.y + .7f, 0f), Quaternion.identity) as GameObject;
			explosion.transform.SetParent (transform);
			spriteRenderer.enabled = false;

			// Player contact
			GameObject player = GameObject.FindGameObjectWithTag ("Player");
			Bounds explosionBound = GetComponent<Collider2D> ().bounds;
			// Bounds.Expand adds 1.1 to the box size, so the hit area reaches 0.55 units past the
			// collider on each side.
			explosionBound.Expand (1.1f);

			if (player && explosionBound.Intersects(player.GetComponent<Collider2D>().bounds)) {
				player.GetComponent<Player> ().Hit (0.5f, this.transform.position);
			}

			// ADD Damage to ground
			GameObject[] grounds = GetGrounds (boxCollider);
			if (grounds != null) {
				foreach (GameObject result in grounds) {
					if (result != null) {
						GroundTile gtScript = result.GetComponent<GroundTile> ();
						// Barrels deal 2 damage to each ground tile in range, twice what a
						// Bombinos blast deals.
						gtScript.UpdateDamage(2);
					}
				}
			}
		
		}

		yield return new WaitForSeconds (0.5f);

		Destroy (this.gameObject);
		yield return null;

	}
}
