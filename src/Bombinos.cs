/*
 * Walking bomb enemy that wanders in random straight lines and explodes about three seconds after
 * a sword slash, sliding under any knockback while its fuse burns. Update either advances a fall
 * or, once StartMove has set canMove, alternates between picking a direction and walking it for
 * startDirectionTime seconds; after death it only plays out knockback. Die starts AddExplosion,
 * which flashes, waits, hurts the player and nearby ground, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class Bombinos : Enemy {
	private Vector2 direction;
	private bool canMove;
	public GameObject ExplosionWhenDie;
	public GameObject fallCollision;

	public float speed = 0.03f;
	public float startDirectionTime = 2.0f;
	/// <summary>
	/// Starting below zero makes the first frame with movement enabled pick a direction before any
	/// step is taken.
	/// </summary>
	private float directionTime = -0.15f;

	private BoxCollider2D fallCollisionBox2D;
	private Vector2 knockbackDirection;
	private float knockbackTime;

	public AudioClip soundSpawn;
	public AudioClip soundExplode;

	private Vector2 reduceknockbackVector;

	
	public Material whiteMaterial;
	public AudioClip hitSound;

	// Use this for initialization
	protected override void Start () {
		animator = GetComponent<Animator> ();
		base.Start ();

		fallCollisionBox2D = fallCollision.GetComponent<BoxCollider2D>();
		StartCoroutine (StartMove ());
		StartCoroutine (Spawn());

		UpdateSortingLayer ();
		// Knockback speed is multiplied by 0.6 on both axes on each frame it runs.
		reduceknockbackVector = new Vector2 (0.6f, 0.6f);
		SoundManager.instance.RandomizeSfx (soundSpawn);
	}
	
	// Update is called once per frame
	void Update () {
		if (fall) {
			UpdateFall ();
			return;
		}
		if (!die && canMove) {
			if (directionTime <= 0f) {
				UpdateDirection ();
			} else {
				directionTime -= Time.deltaTime;
				UpdateMove ();
			}
		}

		// Knockback only moves a bomb that is already dying, so it slides during its fuse and
		// explodes where it stops.
		if (die && knockbackTime > 0f) {
			knockbackTime -= Time.deltaTime;
			KnockbackMove ();
		}
	}

	public void SetKnockback(Vector2 knockback) {
		// A push is ignored while one is still running; each accepted push lasts 0.2 seconds.
		if (knockbackTime <= 0f) {
			Debug.Log ("bombe dashé " + knockback);
			knockbackDirection = knockback;
			knockbackTime = 0.2f;
		}
	}

	protected void UpdateDirection() {
		directionTime = startDirectionTime;
		
		float rdm = Random.value;
		// Four equally likely directions of length speed; only horizontal moves turn the sprite,
		// so vertical walking keeps the last facing.
		if (rdm < 0.25f) {
			direction = new Vector2(speed,  0f); 
			if(!facingRight) Flip();
		} else if (rdm < 0.5f) {
			direction = new Vector2(-speed,  0f);
			if(facingRight) Flip();
		} else if (rdm < 0.75f) {
			direction = new Vector2 (0f, speed);
		} else {
			direction = new Vector2 (0f, -speed);
		}
	}

	protected void KnockbackMove() {
		Vector2 position = transform.position;
		
		// An upward push that would carry the bomb past WALL_TOP_Y is cancelled entirely, sideways
		// part included.
		if (transform.position.y + knockbackDirection.y > WALL_TOP_Y && knockbackDirection.y > 0f) {
			knockbackDirection.y = 0f;
			knockbackDirection.x = 0f;
		}
		
		Vector2 nextPos = position + knockbackDirection * Time.deltaTime * GameManager.instance.universalSpeed;

		// Decay is per frame, not per second: after five frames the push is 0.6^5, about 8% of its
		// start.
		knockbackDirection *= reduceknockbackVector;
		
		transform.position = nextPos;
		
		if (DetectFall (fallCollisionBox2D)) {
			animator.SetBool ("fall", true);
		}
	}


	protected void UpdateMove() {
		Vector2 position = transform.position;

	
		if (transform.position.y + direction.y > WALL_TOP_Y && direction.y > 0f) {
			direction.y = 0f;
		}

		// Probes a point five direction lengths ahead of the fall box; with speed 0.03 that is
		// 0.15 units ahead.
		Vector2 pointToFall = fallCollisionBox2D.bounds.center + new Vector3(direction.x*5f,
		                                                                     direction.y*5f);
        if (CanFall(pointToFall))
        {
            // Setting the timer below zero makes the next Update pick a new direction instead of
            // walking toward the fall; the bomb does not move this frame.
            directionTime = -15f;
        }
        else
        {
            Vector2 nextPos = position + direction * Time.deltaTime * GameManager.instance.universalSpeed;
            transform.position = nextPos;
            UpdateSortingLayer();
        }

        // Still checked after moving, in case the ground under the bomb itself is gone.
        if (DetectFall(fallCollisionBox2D))
        {
            animator.SetBool("fall", true);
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

	protected override void DieByFall(){
		Destroy (this.gameObject);
	}

	protected void Die(){
		die = true;

		animator.SetBool ("dead", true);

		StartCoroutine (AddExplosion());
	}

	IEnumerator StartMove(){
		yield return new WaitForSeconds (0.6f);
		// Until this runs, 0.6 seconds after Start, Update does not walk the bomb.
		canMove = true;
	}

	IEnumerator AddExplosion(){
		yield return new WaitForSeconds (0.1f);
		spriteRenderer.material = baseMaterial;

		yield return new WaitForSeconds (1.9f);

		// A bomb that is falling when the fuse ends skips the blast; only the final Destroy below
		// runs.
		if (!fall) {
			SoundManager.instance.RandomizeSfx (soundExplode);

			// ADD explosion
			GameObject explosion = Instantiate (ExplosionWhenDie, new Vector3 (transform.position.x, transform.position.y + .7f, 0f), Quaternion.identity) as GameObject;
			explosion.transform.SetParent (transform);
			spriteRenderer.enabled = false;

			// Player contact
			GameObject player = GameObject.FindGameObjectWithTag ("Player");
			Bounds explosionBound = GetComponent<Collider2D> ().bounds;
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
						// Bombinos deal 1 damage to each ground tile in range.
						gtScript.UpdateDamage(1);
					}
				}
			}
		
		}

		
		// Death to Destroy takes 0.1 + 1.9 + 0.9 = 2.9 seconds.
		yield return new WaitForSeconds (0.9f);

		Destroy (this.gameObject);
		yield return null;

	}
}
