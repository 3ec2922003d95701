/*
 * Generates the tile board and then keeps the arena populated over time. BoardSetup places a
 * randomly chosen tile per cell in nested zones around a fixed player spawn, and InitialiseList
 * fills a pool of interior positions that RandomPosition draws from without repeats. AddUnits
 * waits waitTime, picks a live Ground-tagged tile and asks its GroundTile to host an enemy whose
 * kind and pacing depend on the running count cptEnemy. AddBonus places hearts or coins, capped by
 * the number of Bonus-tagged objects.
 */
using UnityEngine;

using System.Collections;
using Random = UnityEngine.Random;
using System.Collections.Generic;

/// <summary>
/// Builds the board once, then runs AddUnits as a self-restarting coroutine, and AddBonus at the
/// start and after each enemy added.
/// </summary>
public class BoardManager : MonoBehaviour {

	/// <summary>
	/// Serializable so Unity shows the min/max pair in the Inspector.
	/// </summary>
	[System.Serializable]
	public class Count {
		public int minimum;
		public int maximum;

		public Count (int min, int max) {
			minimum = min;
			maximum = max;
		}
	}
	
	// OBJECTS TO INSTANCIATE
	public GameObject playerSpawn;
	public GameObject[] hayTiles;
	public GameObject[] grassTiles;
	public GameObject[] rockTiles;
	public GameObject[] wallTiles;
	public GameObject hammerTile;

	public GameObject enemyBombino;
	public GameObject enemyBarilabomb;
	public GameObject enemyMinouche;

	public GameObject smallCoin;
	public GameObject coin;
	public GameObject diamond;
	public GameObject heart;

	public int columns = 8;
	public int rows = 8;

	private Transform boardHolder;
	private List <Vector3> gridPositions = new List<Vector3> ();

	private float waitTime = 4f;
	public int cptEnemy;

	/// <summary>
	/// Interior cells only, skipping the outer ring: with the default 8 by 8 grid that is x and y
	/// from 1 to 6, 36 positions.
	/// </summary>
	void InitialiseList() {
		gridPositions.Clear ();
		for(int x = 1; x < columns-1; x++) {
			for(int y = 1; y < rows-1; y++) {
				gridPositions.Add(new Vector3(x,y,0f));
			}
		}
	}

	void BoardSetup() {
		boardHolder = new GameObject ("Board").transform;

		for (int x = 0; x < columns; x++) {
			// Rows start at -1, one row below the grid, so each column gets rows+1 cells.
			for(int y = -1; y < rows; y++) {

				GameObject toInstantiate;
				bool isSpawnPlayer = false;

				// Zones are tested in order and the first match wins: the four spawn cells, then
				// the central block, then the ring around it, then the outer edge, else the middle
				// band.
				if ((x == 8 && y == 3) || (x == 9 && y == 3)
					|| (x == 8 && y == 2) || (x == 9 && y == 2)) {
					// PLAYER SPAWN
					toInstantiate = playerSpawn;
					isSpawnPlayer = true;
				} else if (x >= 6 && x <= 11 && y >= 0 && y <= 5) { // ZONE CENTRALE
					if (Random.value < 0.8){
						toInstantiate = rockTiles[Random.Range(0, rockTiles.Length)];
					} else {
						toInstantiate = grassTiles[Random.Range (0, grassTiles.Length)];
					}
				} else if (x >= 4 && x <= 13 && y >= 1 && y <= 6) { // AUTOUR 2EME ZONE
					if (Random.value < 0.3){
						toInstantiate = rockTiles[Random.Range(0, rockTiles.Length)];
					} else {
						toInstantiate = grassTiles[Random.Range (0, grassTiles.Length)];
					}
				} else if (x >= 14 || x <= 2 || y >= 7 || y <= 1) { // EXTERIEUR
					if (Random.value < 0.5) {
						toInstantiate = hayTiles[Random.Range(0, hayTiles.Length)];
					} else {
						toInstantiate = grassTiles[Random.Range (0, grassTiles.Length)];
					}
				} else if (Random.value < 0.2) { // MILIEU DE LA CARTE
						toInstantiate = rockTiles[Random.Range(0, rockTiles.Length)];
				} else { 
					toInstantiate = grassTiles[Random.Range (0, grassTiles.Length)];
				}

				// Spawn cells and the block x 6 to 11, y 1 to 6 always get their tile; any other
				// cell keeps it with 97% odds, otherwise it stays empty or, one time in five, gets
				// a hammer tile instead (about 0.6% of such cells overall).
				if (isSpawnPlayer || (x >= 6 && x <= 11 && y >= 1 && y <= 6) || Random.value < 0.97) {
					GameObject instance = Instantiate (toInstantiate, new Vector3 (x, y, 0f), Quaternion.identity) as GameObject;
					instance.transform.SetParent (boardHolder);
				} else {
					// Add Hammer
					if (Random.value < 0.2f) {
						GameObject hInstance = Instantiate (hammerTile, new Vector3 (x, y, 0f), Quaternion.identity) as GameObject;
						hInstance.transform.SetParent (boardHolder);
					}
				}
			}
		}
	}

	Vector3 RandomPosition () {
		// Needs a non-empty list; removing the drawn entry means no two objects placed through it
		// share a cell.
		int randomIndex = Random.Range (0, gridPositions.Count);
		Vector3 randomPosition = gridPositions [randomIndex];
		gridPositions.RemoveAt (randomIndex);
		return randomPosition;
	}

	void LayoutObjectAtRandom (GameObject[] tileArray, int minimum, int maximum) {
		// Random.Range with ints excludes the upper bound, hence maximum+1: a range of 1 to 3
		// yields 1, 2 or 3 objects, each using up one grid position.
		int objectCount = Random.Range (minimum, maximum+1);
		for (int i = 0; i < objectCount; i++) {
			Vector3 randomPosition = RandomPosition ();
			GameObject tileChoise = tileArray[Random.Range (0,tileArray.Length)];
			Instantiate (tileChoise, randomPosition, Quaternion.identity);
		}
	}

	public void SetupScene (int level) {
		// BoardSetup runs first so the tiles are already in the scene when the coroutines search
		// for them by tag.
		BoardSetup ();
		InitialiseList ();

		StartCoroutine (AddUnits ());
		StartCoroutine (AddBonus ());
	}

	public void AddWoodGround(Vector3 position) {
		StartCoroutine (AddWoodGroundDelay(position));
	}

	protected IEnumerator AddWoodGroundDelay(Vector3 pos){
		// Waits a random 0 to 40 seconds before putting a hammer tile at the given position; this
		// tile is not parented under Board.
		yield return new WaitForSeconds (Random.value * 40f);

		Instantiate (hammerTile, new Vector3 (pos.x, pos.y, 0f), Quaternion.identity);

		yield return null;
	}

	protected IEnumerator AddBonus(){
		// A random delay of up to 3 seconds spreads bonus placement after each enemy spawn.
		yield return new WaitForSeconds (Random.value * 3f);

		GameObject[] bonus = GameObject.FindGameObjectsWithTag ("Bonus");

		if (bonus != null) {
			// Cap on Bonus-tagged objects alive at once: 3 until eight enemies have been spawned,
			// 5 after; when the cap is reached this call places nothing.
			int maxBonus = (cptEnemy < 8) ? 3 : 5;

			if (bonus.Length < maxBonus) {
				Player player = FindObjectOfType(typeof (Player)) as Player;
				GameObject[] grounds = GameObject.FindGameObjectsWithTag ("Ground");

				// Destroyed tiles compare equal to null, so the loop draws again.
				int randomPosition = Random.Range (0, grounds.Length);
				while (grounds [randomPosition] == null) {
					randomPosition = Random.Range (0, grounds.Length);
				}
				GroundTile gtScript = grounds [randomPosition].GetComponent<GroundTile>();

				// Choose type of bonus
				float threshold = 0.3f;
				// The heart chance falls as the run goes on: 0.3 up to 25 enemies spawned, 0.2 up
				// to 50, 0.1 up to 100, then 0.05.
				if (cptEnemy > 100) threshold = 0.05f;
				else if (cptEnemy > 50) threshold = 0.1f;
				else if (cptEnemy > 25) threshold = 0.2f;

				float rdm = Random.value;
				// Only a player below full life can receive a heart. With cptEnemy 30 the
				// threshold is 0.2: rdm 0.15 gives a heart, otherwise a second draw under 0.3
				// gives a coin, since 30 is not below 15.
				if (player != null && player.GetLife () < player.GetMaxLife()) {
					if(rdm < threshold) {
						gtScript.AddBonus(heart);
					} else if (Random.value < 0.3f) {
						gtScript.AddBonus(cptEnemy < 15 ? smallCoin : coin);
					}
				} else {
					// At full life rdm picks the reward: under 0.05 a rare drop (small coin before
					// 5 enemies, coin before 20, diamond after), under 0.2 a coin or small coin,
					// under 0.4 a small coin only while fewer than 15 enemies have spawned, else
					// nothing.
					if(rdm < 0.05) gtScript.AddBonus (cptEnemy < 5 ? smallCoin : cptEnemy < 20 ? coin : diamond);
					else if(rdm < 0.2f) gtScript.AddBonus(cptEnemy < 15 ? smallCoin : coin);
					else if(rdm < 0.4f && cptEnemy < 15) gtScript.AddBonus (smallCoin);
				}
			}
		}
	}

	protected IEnumerator AddUnits(){
		// waitTime is read at the start of every round, so changes made below set the delay before
		// the next round.
		yield return new WaitForSeconds (waitTime);
		GameObject[] grounds = GameObject.FindGameObjectsWithTag ("Ground");
		GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Enemy");

		bool enemyAdded = false;
		// Grounds per enemy, in float: 45 grounds and 3 enemies give 11.25.
		float ratio = ((float)grounds.Length / (1 + enemies.Length));

		Debug.Log ("NB ENEMY SPAWN=" + cptEnemy + "GROUND LENGTH" + grounds.Length + " RATIO " + ratio);


		// Spawn begins more heavy.

		// 1 tout les 15
		if (cptEnemy < 20 && ratio <= 20) {
			
		}
		// 1 tout les 13
		else if (cptEnemy < 30 && ratio <= 16) {

		}
		// 1 tout les 11
		else if (cptEnemy < 40 && ratio <= 12) {

		}
		// 1 toinst les 9
		else if (cptEnemy < 60 && ratio <= 10) {

		}
		// 1 toinst les 8
		else if (cptEnemy < 80 && ratio <= 9) {

		}
		// 1 toinst les 7
		else if (cptEnemy < 120 && ratio <= 7) {

		}
		// 1 toinst les 6
		else if (cptEnemy < 160 && ratio <= 6) {

		}
		// 1 toinst les 5
		else if (cptEnemy < 220 && ratio <= 5) {

		}
		// 1 toinst les 4
		else if (cptEnemy < 260 && ratio <= 4) {

		}
		// 1 toinst les 3
		else if (cptEnemy < 350 && ratio <= 3) {

		}
		// 1 toinst les 2
		else if (cptEnemy < 400 && ratio <= 2) {

		}
		// 1 tout la
		else if (grounds.Length >= 1) {
			// Enemies are spawned only here, when none of the count and ratio conditions above
			// holds.
			int randomPosition = Random.Range (0, grounds.Length);

			while (grounds [randomPosition] == null) {
				randomPosition = Random.Range (0, grounds.Length);
			}
			GroundTile gtScript = grounds [randomPosition].GetComponent<GroundTile>();
			

			// The third and fifth spawns (cptEnemy 2 and 4) are always a Minouche.
			if(cptEnemy == 2 || cptEnemy == 4) {
				if(gtScript.AddMinouche (enemyMinouche)) {
					// cptEnemy only advances when the tile accepts the enemy, so a refused
					// placement retries the same kind on the next round.
					cptEnemy++;
					enemyAdded = true;
				}
			} else if (cptEnemy < 15 && enemies.Length < 5) {
				// Early phase, while fewer than 5 enemies are on the field: Barilabombs at counts
				// 6, 9 and 11, Bombinos otherwise.
				if (cptEnemy == 6 || cptEnemy == 9 || cptEnemy == 11) {
					// 1 enemy tous les 3
					// add Barilabomb
					if (gtScript.AddBarilabomb (enemyBarilabomb)) {
						cptEnemy++;
						enemyAdded = true;
					}
				} else {
					// 1 enemy tous les 3
					if (gtScript.AddBombino (enemyBombino)) {
						cptEnemy++;
						enemyAdded = true;
						// cptEnemy has already been incremented here, so this speeds up after the
						// fifth and tenth spawn, or whenever fewer than two enemies were present
						// when the round began.
						if(cptEnemy == 5 || cptEnemy == 10 || enemies.Length < 2) {
							waitTime -= 0.5f;
						}
					}
				}
				// Also shortens the delay by 0.5 when the field is nearly empty, but never once it
				// is 2 seconds or less.
				if(enemies.Length <= 2 && waitTime > 2f) { 
					waitTime -= 0.5f;
				}
				// Reaching 15 spawns resets the delay to 3 seconds, overriding any reductions made
				// above.
				if(cptEnemy >= 15) waitTime = 3.0f;

			} else if (cptEnemy < 25 && enemies.Length < 8) {
				// 1 enemy tous les 3
				if((cptEnemy % 3) == 0) {
					if(gtScript.AddMinouche (enemyMinouche)) {
						cptEnemy++;
						enemyAdded = true;
					}
				} 
				else if((cptEnemy % 7) == 0) {
					if(gtScript.AddBarilabomb (enemyBarilabomb)) {
						cptEnemy++;
						enemyAdded = true;
					}
				} else {
					if (gtScript.AddBombino (enemyBombino)) {
						cptEnemy++;
						enemyAdded = true;
					}
				}
				// Si il n'y a plus beaucouup d'enemy
				if(enemies.Length <= 2 && waitTime > 2f)
					waitTime -= 0.5f;

				// At 25 spawns the delay resets to 2.5 seconds.
				if(cptEnemy >= 25) waitTime = 2.5f;
			} else if (cptEnemy < 50 && enemies.Length < 12) {
				// 1 enemy tous les 3
				if((cptEnemy % 9) == 0) {
					if(gtScript.AddBarilabomb (enemyBarilabomb)) {
						cptEnemy++;
						enemyAdded = true;
					}
				} 
				else if((cptEnemy % 4) == 0) {
					if(gtScript.AddMinouche (enemyMinouche)) {
						cptEnemy++;
						enemyAdded = true;
					}
				} else {
					if (gtScript.AddBombino (enemyBombino)) {
						cptEnemy++;
						enemyAdded = true;
					}
				}

				// At 50 spawns the delay resets to 2 seconds.
				if(cptEnemy >= 50) waitTime = 2f;
			} else if (
				   (cptEnemy < 75 && enemies.Length < 16) 
				|| (cptEnemy < 100 && enemies.Length < 20)
				|| enemies.Length + 4 < grounds.Length) {
				// Late phase, entered when any of the three conditions holds. Each round here cuts
				// the delay by 0.1 until it is no longer above 1 second: from 2 that takes about
				// ten rounds.
				if(waitTime > 1f) waitTime -= 0.1f;
				// 1 enemy tous les 2
				if((cptEnemy % 5) == 0) {
					if(gtScript.AddBarilabomb (enemyBarilabomb)) {
						cptEnemy++;
						enemyAdded = true;
					}
				} 
				else if((cptEnemy % 3) == 0) {
					if(gtScript.AddMinouche (enemyMinouche)) {
						cptEnemy++;
						enemyAdded = true;
					}
				} else {
					if(gtScript.AddBombino (enemyBombino)) {
						cptEnemy++;
						enemyAdded = true;
					}
				}
			}



		}

		if (enemyAdded) {
			// A bonus attempt follows every successful spawn; it still obeys the Bonus cap.
			StartCoroutine (AddBonus ());
		}

		// Add coin
		if (enemyAdded && Random.value < 0.5) {
			int randomPosition = Random.Range (0, grounds.Length);
			while (grounds [randomPosition] == null) {
				randomPosition = Random.Range (0, grounds.Length);
			}
			GroundTile gtScript = grounds [randomPosition].GetComponent<GroundTile>();
			gtScript.AddBonus (Random.value < 0.3f ? coin : smallCoin);
		}

		// Each round starts the next and then ends, so the loop continues until this component's
		// coroutines are stopped.
		StartCoroutine (AddUnits ());
	}
};
