/*
 * Each test changes or drives the game with Run and checks outcomes around a timed event: board
 * zones, wave timing and order, bonus placement, tile breaking and rebuilding, camera shake, and
 * how each bomb kind waits, falls, is knocked back, explodes or fires. Waits sit just past a
 * threshold, such as 4.1 s for a 4 s wave, so that each assertion falls on one side of one event.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each thing the scripts do, in the scene that the start builds.
/// </summary>
public class JobTests : SceneTest {
	/// <summary>
	/// Compares a copy by its prefab name, so "Rock(Clone)" gives "Rock".
	/// </summary>
	static string Kind (GameObject tile) {
		return tile.name.Replace ("(Clone)", "");
	}

	/// <summary>
	/// Only cells x 8 to 9, y 2 to 3 are PlayerSpawn. The outer band holds only Hay, Grass or
	/// Hammer, of resistance 1 or 2, and the centre 6 to 11 by 1 to 6 holds only Rock, Grass or the
	/// spawn.
	/// </summary>
	[Fact]
	public void StartLaysTheBoardByZoneThenTheWavesBegin () {
		foreach (GameObject tile in All ("Ground")) {
			Vector3 p = tile.transform.position;
			bool spawn = p.x >= 8 && p.x <= 9 && p.y >= 2 && p.y <= 3;
			Assert.Equal (spawn, Kind (tile) == "PlayerSpawn");
			if (p.x >= 14 || p.x <= 2 || p.y >= 7 || p.y <= -1) Assert.Contains (Kind (tile), new[] { "Hay", "Grass", "Hammer" });
		}
		for (int x = 6; x <= 11; x++) {
			for (int y = 1; y <= 6; y++) Assert.Contains (Kind (TileAt (x, y).gameObject), new[] { "Rock", "Grass", "PlayerSpawn" });
		}
		// 180 is one tile per cell over 18 columns and 10 rows, so up to 20 cells may be holes.
		Assert.InRange (All ("Ground").Length, 160, 18 * 10);
		Run (4.1f);
		Assert.Equal (1, board.cptEnemy);
	}

	[Fact]
	public void WavesComeEveryWaitTimeByTheCountRules () {
		Run (4.1f);
		Assert.Equal (1, board.cptEnemy);
		// The first Bombinos shortens the wait from 4 s to 3 s.
		Run (2.8f);
		Assert.Equal (1, board.cptEnemy);
		// 4.1 + 2.8 = 6.9 s falls before 4 + 3 = 7 s, and another 0.2 s passes it.
		Run (0.2f);
		Assert.Equal (2, board.cptEnemy);
		Run (40f);
		string[] kinds = All ("Enemy").Select (e => e.name.Replace ("(Clone)", "")).ToArray ();
		// By 47.1 s, eight enemies have come, in exactly this order of kinds.
		Assert.Equal (new[] { "Bombinos", "Bombinos", "Minouche", "Bombinos", "Minouche", "Bombinos", "Minouche", "Barilabomb" }, kinds);
		Assert.Equal (8, board.cptEnemy);
	}

	[Fact]
	public void BonusesGoOnTilesAndHeartsOnlyToAHurtPlayer () {
		Run (30f);
		Assert.NotEmpty (All ("Bonus"));
		Assert.All (All ("Bonus"), b => Assert.NotNull (b.transform.parent.GetComponent<GroundTile> ()));
		Assert.DoesNotContain (All ("Bonus"), b => b.name == "Heart(Clone)");

		// Reloading with seed 11 and a player at 1 of 3 life lets a Heart appear, which the run at
		// full life never shows.
		Scene.Load (11);
		player.life = 1f;
		Run (30f);
		Assert.Contains (All ("Bonus"), b => b.name == "Heart(Clone)");
	}

	[Fact]
	public void ABrokenTileGetsWoodGroundWithin40Seconds () {
		GroundTile tile = TileAt (7, 4);
		tile.resistance = 3;
		tile.UpdateDamage (2);
		Assert.True (tile);
		// A damage of 2 against resistance 3 keeps the tile. The third point reaches 3, and the
		// destroyed tile then compares false.
		tile.UpdateDamage (1);
		Assert.False (tile);
		Run (40.1f);
		Assert.Equal ("Hammer(Clone)", TileAt (7, 4).gameObject.name);
	}

	[Fact]
	public void CameraShakesAroundItsStartAndIsNotExtended () {
		Transform view = Camera.main.transform;
		Vector3 start = view.position;
		Camera.main.GetComponent<CameraManager> ().CameraShake (0.5f);
		Run (0.25f);
		Assert.NotEqual (start, view.position);
		// The first shake has 0.25 s left. A 5 s shake does not lengthen it: 0.3 s later the
		// camera is back at its start.
		Camera.main.GetComponent<CameraManager> ().CameraShake (5f);
		Run (0.3f);
		Assert.Equal (start, view.position);
	}

	[Fact]
	public void BombinosWaitsThenWandersAndFallsIntoAHole () {
		GameObject bomb = Place (TileAt (7, 4), board.enemyBombino);
		GameObject other = Place (TileAt (10, 4), board.enemyBombino);
		// At 0.55 s the bomb is past its 0.5 s spawn but still stands on its cell.
		Run (0.55f);
		Assert.Equal (new Vector3 (7f, 4f), bomb.transform.position);
		// With its tile gone, the other bomb falls and is destroyed within the next 3 s.
		UnityEngine.Object.Destroy (TileAt (10, 4).gameObject);
		Run (3f);
		Assert.NotEqual (new Vector3 (7f, 4f), bomb.transform.position);
		Assert.False (other);
	}

	[Fact]
	public void KnockbackPushesADyingBombinosOnceAndOverAHole () {
		GameObject bomb = Place (TileAt (10, 4), board.enemyBombino);
		UnityEngine.Object.Destroy (TileAt (11, 4).gameObject);
		Run (0.6f);
		Swing (10, 4);
		Run (0.2f);
		Vector3 start = bomb.transform.position;
		bomb.GetComponent<Bombinos> ().SetKnockback (new Vector2 (0.1f, 0f));
		// The second knockback comes while the first runs and is ignored, so y stays the same.
		bomb.GetComponent<Bombinos> ().SetKnockback (new Vector2 (0f, 0.3f));
		Run (0.3f);
		Assert.InRange (bomb.transform.position.x - start.x, 0.2f, 0.3f);
		Assert.Equal (start.y, bomb.transform.position.y);
		// Over the hole it falls and is gone before its fuse ends, with no explosion.
		bomb.GetComponent<Bombinos> ().SetKnockback (new Vector2 (0.4f, 0f));
		Run (0.8f);
		Assert.False (bomb);
		Run (2f);
		Assert.Equal (0, Count ("explosion"));
	}

	[Fact]
	public void SlashedBombinosExplodesOnThePlayerAndTheTileUnderIt () {
		GroundTile tile = TileAt (8, 3);
		tile.resistance = 1;
		GameObject bomb = Place (tile, board.enemyBombino);
		Run (0.6f);
		Vector3 view = Camera.main.transform.position;
		Swing (8, 3);
		// One frame after the slash, the hit, QuickPause's timeScale of 0 and the white flash all
		// start together.
		Run (1f / 60f);
		Assert.Equal (1, Count ("hit"));
		Assert.Equal (0f, Time.timeScale);
		Assert.Same (bomb.GetComponent<Bombinos> ().whiteMaterial, bomb.GetComponent<SpriteRenderer> ().material);
		Run (1f / 60f);
		// The shake begins on the next frame.
		Assert.NotEqual (view, Camera.main.transform.position);
		Run (2f);
		Assert.Equal (3f, player.GetLife ());
		// The blast lands within these 0.2 s: 0.5 damage to the player and enough to break the
		// resistance 1 tile.
		Run (0.2f);
		Assert.Equal (2.5f, player.GetLife ());
		Assert.False (tile);
		Run (0.7f);
		Assert.True (bomb);
		// The bomb is removed 0.7 to 0.9 s after its blast.
		Run (0.2f);
		Assert.False (bomb);
	}

	[Fact]
	public void BarilabombFiresOrFallsIntoAHole () {
		Place (TileAt (7, 4), board.enemyBarilabomb);
		GameObject other = Place (TileAt (10, 4), board.enemyBarilabomb);
		UnityEngine.Object.Destroy (TileAt (10, 4).gameObject);
		Run (3.3f);
		GameObject ball = All ("Untagged").Single (o => o.name == "Cannonball(Clone)");
		// The ball appears 0.2 above the barilabomb's cell at (7, 4).
		Assert.Equal (new Vector3 (7f, 4.2f), ball.transform.position);
		Assert.Equal (1, Count ("fire"));
		Assert.False (other);
	}

	[Fact]
	public void SlashedBarilabombExplodesUnlessItFallsDuringItsFuse () {
		GroundTile tile = TileAt (9, 2);
		tile.resistance = 2;
		GameObject bomb = Place (tile, board.enemyBarilabomb);
		GameObject other = Place (TileAt (6, 5), board.enemyBarilabomb);
		UnityEngine.Object.Destroy (TileAt (6, 5).gameObject);
		Run (0.6f);
		Swing (9, 2);
		// The other finds the hole at its first attack, 2 s after it came, and is slashed falling.
		Run (1.7f);
		Swing (6, 5);
		Run (0.4f);
		Assert.Equal (3f, player.GetLife ());
		Run (0.2f);
		Assert.Equal (2.5f, player.GetLife ());
		Assert.False (tile);
		Run (0.3f);
		Assert.True (bomb);
		Run (0.2f);
		Assert.False (bomb);
		Run (2f);
		// Only the first bomb explodes, because the one slashed while falling dies by the fall.
		Assert.Equal (1, Count ("explosion"));
	}
}
