/*
 * Checks edge rules on scenes changed before Run: the enemy count holds while the only spawn cell
 * is occupied, the bonus cap blocks hearts, bombs stay on tiles and below the wall, and slashes
 * during the spawn or after the swing do nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that the scripts' work rests on.
/// </summary>
public class RuleTests : SceneTest {
	[Fact]
	public void ARefusingTileKeepsTheCountAndGroundsPerEnemyCountInFloat () {
		// 41 tiles stacked on one cell and one enemy: 20.5 grounds per enemy, above the limit of 20.
		foreach (GameObject ground in All ("Ground")) UnityEngine.Object.Destroy (ground);
		// All 41 copies share cell (3, 3), so any new enemy must go there. The Minouche standing
		// on it makes that tile refuse.
		for (int i = 0; i < 41; i++) UnityEngine.Object.Instantiate (board.grassTiles [0], new Vector3 (3f, 3f), Quaternion.identity);
		GameObject standing = UnityEngine.Object.Instantiate (board.enemyMinouche, new Vector3 (3f, 3f), Quaternion.identity) as GameObject;
		board.cptEnemy = 2;
		Run (4.1f);
		Assert.Equal (2, board.cptEnemy);
		// Moving the Minouche off the board frees the cell, and the next wave raises the count to
		// 3.
		standing.transform.position = new Vector3 (30f, 30f);
		Run (4f);
		Assert.Equal (3, board.cptEnemy);
	}

	[Fact]
	public void BonusesStopAtTheCap () {
		player.life = 1f;
		// Three coins fill the cap, so a hurt player's Heart never appears within 20 s.
		for (int i = 0; i < 3; i++) TileAt (7, 4).AddBonus (board.smallCoin);
		Run (20f);
		Assert.DoesNotContain (All ("Bonus"), b => b.name == "Heart(Clone)");
	}

	[Fact]
	public void BombinosNeverWalksOffTheTilesNorAboveTheWall () {
		// Removing the four neighbours of (10, 5) makes that cell an island.
		foreach (Vector3 next in new[] { new Vector3 (9f, 5f), new Vector3 (11f, 5f), new Vector3 (10f, 4f), new Vector3 (10f, 6f) }) {
			UnityEngine.Object.Destroy (TileAt (next.x, next.y).gameObject);
		}
		GameObject island = Place (TileAt (10, 5), board.enemyBombino);
		GroundTile top = All ("Ground").Select (g => g.GetComponent<GroundTile> ())
			.First (t => t.transform.position.y == Enemy.WALL_TOP_Y && TileAt (t.transform.position.x, 8f) != null);
		GameObject high = Place (top, board.enemyBombino);
		for (int frame = 0; frame < 20 * 60; frame++) {
			Run (1f / 60f);
			foreach (GameObject bomb in new[] { island, high }) {
				Bounds feet = bomb.GetComponent<Bombinos> ().fallCollision.GetComponent<BoxCollider2D> ().bounds;
				Assert.Contains (All ("Ground"), g => g.GetComponent<BoxCollider2D> ().bounds.Intersects (feet));
				// The 0.001 allows for float error at exactly y 7.
				Assert.True (bomb.transform.position.y <= Enemy.WALL_TOP_Y + 0.001f);
			}
		}
	}

	[Fact]
	public void ASlashDuringTheSpawnOrAfterTheSwingDoesNothing () {
		GameObject early = Place (TileAt (7, 4), board.enemyBombino);
		// This slash lands at once, inside the bomb's 0.5 s spawn.
		Swing (7, 4);
		GameObject late = Place (TileAt (10, 4), board.enemyBombino);
		GameObject slash = Swing (30, 30);
		Run (0.6f);
		// The slash reaches the late bomb only after 0.6 s, past its 0.2 s swing.
		slash.transform.position = late.transform.position;
		Run (3f);
		Assert.True (early);
		Assert.True (late);
		Assert.Equal (0, Count ("hit"));
	}
}
