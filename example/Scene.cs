/*
 * Builds the game scene in code and runs it with no window. Load resets the host, seeds Random and
 * makes tagged prefabs: tiles, two bomb kinds with a feet box, a still Minouche, bonuses, an
 * explosion and a cannonball. It wires them into BoardManager's fields and takes every prefab out
 * of the live scene, then adds the camera and the player. Main parses the run length and seed,
 * loads the scene and steps the host at 1/60 s, printing the tile count after the first step and
 * what is left by tag at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: it does the Unity host's part. It builds what the scene and its prefabs would hold,
/// with blank placeholder art and sounds, then runs the stand-in engine's frames, 60 a second.
/// Usage: Example [seconds, 60] [seed].
/// </summary>
public static class Scene {
	public static void Load (int seed) {
		// Reset must come first: it destroys every live object of an earlier load, so a test can
		// call Load again without the old tiles and enemies staying findable.
		Host.Reset ();
		// A fixed seed repeats the run's random draws, such as SoundManager's pitch.
		UnityEngine.Random.InitState (seed);
		List<GameObject> prefabs = new List<GameObject> ();

		// Every prefab goes through here so that the loop near the end of Load can take it out of
		// the scene.
		GameObject Prefab (string name, string tag) {
			GameObject prefab = new GameObject (name) { tag = tag };
			prefabs.Add (prefab);
			return prefab;
		}
		GameObject Tile (string name, int resistance) {
			GameObject tile = Prefab (name, "Ground");
			tile.AddComponent<BoxCollider2D> ();
			tile.AddComponent<GroundTile> ().resistance = resistance;
			return tile;
		}
		AudioClip Clip (string name) {
			return new AudioClip { name = name };
		}
		// Both bomb kinds share this body. fallCollision is a 0.2 by 0.1 child box 0.25 below the
		// centre, so the ground under the feet can be tested apart from the 0.6 body box.
		GameObject Bomb (string name, out GameObject fallCollision) {
			GameObject bomb = Prefab (name, "Enemy");
			bomb.AddComponent<Animator> ();
			bomb.AddComponent<SpriteRenderer> ().material = new Material { name = "sprite" };
			bomb.AddComponent<BoxCollider2D> ().size = new Vector2 (0.6f, 0.6f);
			fallCollision = new GameObject ("fallCollision");
			BoxCollider2D feet = fallCollision.AddComponent<BoxCollider2D> ();
			feet.size = new Vector2 (0.2f, 0.1f);
			feet.offset = new Vector2 (0f, -0.25f);
			// As a child, the feet go along with Host.Prefab and Instantiate, and Instantiate
			// points each copy's fallCollision field at that copy's own child.
			fallCollision.transform.SetParent (bomb.transform);
			return bomb;
		}

		Material white = new Material { name = "white" };
		// Both bomb kinds share one explosion prefab and one white material.
		GameObject explosion = Prefab ("Explosion", "Untagged");
		Bombinos bombinos = Bomb ("Bombinos", out GameObject bombinosFeet).AddComponent<Bombinos> ();
		bombinos.fallCollision = bombinosFeet;
		bombinos.ExplosionWhenDie = explosion;
		bombinos.whiteMaterial = white;
		bombinos.soundSpawn = Clip ("bombinos spawn");
		bombinos.soundExplode = Clip ("explosion");
		bombinos.hitSound = Clip ("hit");
		Barilabomb barilabomb = Bomb ("Barilabomb", out GameObject barilabombFeet).AddComponent<Barilabomb> ();
		barilabomb.fallCollision = barilabombFeet;
		barilabomb.ExplosionWhenDie = explosion;
		barilabomb.cannonball = Prefab ("Cannonball", "Untagged");
		barilabomb.whiteMaterial = white;
		barilabomb.soundSpawn = Clip ("barilabomb spawn");
		barilabomb.soundExplode = Clip ("explosion");
		barilabomb.soundFire = Clip ("fire");
		barilabomb.hitSound = Clip ("hit");
		// There is no Minouche class: it stands still.
		GameObject minouche = Prefab ("Minouche", "Enemy");
		minouche.AddComponent<BoxCollider2D> ().size = new Vector2 (0.6f, 0.6f);

		GameObject game = new GameObject ("GameManager");
		// SoundManager plays only through efxSource, so it must be set here, on the same object.
		game.AddComponent<SoundManager> ().efxSource = game.AddComponent<AudioSource> ();
		BoardManager board = game.AddComponent<BoardManager> ();
		board.columns = 18;
		board.rows = 9;
		board.playerSpawn = Tile ("PlayerSpawn", 3);
		board.hayTiles = new GameObject[] { Tile ("Hay", 1) };
		board.grassTiles = new GameObject[] { Tile ("Grass", 2) };
		board.rockTiles = new GameObject[] { Tile ("Rock", 3) };
		board.wallTiles = new GameObject[] { Tile ("Wall", 3) };
		board.hammerTile = Tile ("Hammer", 2);
		board.enemyBombino = bombinos.gameObject;
		board.enemyBarilabomb = barilabomb.gameObject;
		board.enemyMinouche = minouche;
		board.smallCoin = Prefab ("SmallCoin", "Bonus");
		board.coin = Prefab ("Coin", "Bonus");
		board.diamond = Prefab ("Diamond", "Bonus");
		board.heart = Prefab ("Heart", "Bonus");
		// GameManager's Awake fetches this BoardManager. That runs on the first Host.Step, when
		// every field above is already filled.
		game.AddComponent<GameManager> ();
		// Prefabs leave the scene before any step, so their behaviours never get Awake, Start or
		// Update, and a tag search finds only the copies that Instantiate makes.
		foreach (GameObject prefab in prefabs) Host.Prefab (prefab);

		GameObject camera = new GameObject ("Main Camera");
		// With columns 0 to 17 and rows 0 to 8, x 8.5 and y 4 are the middle of the board.
		camera.transform.position = new Vector3 (8.5f, 4f, -10f);
		camera.AddComponent<Camera> ();
		camera.AddComponent<CameraManager> ();

		GameObject player = new GameObject ("Player") { tag = "Player" };
		// 8.5, 2.5 is the centre of the four cells x 8 to 9, y 2 to 3, the spawn zone that the
		// tests check.
		player.transform.position = new Vector3 (8.5f, 2.5f);
		player.AddComponent<BoxCollider2D> ().size = new Vector2 (0.8f, 0.8f);
		player.AddComponent<Player> ();
	}

	static void Main (string[] args) {
		// InvariantCulture parses "1.5" the same under any locale. A bad argument throws before
		// anything loads.
		float seconds = args.Length > 0 ? float.Parse (args [0], CultureInfo.InvariantCulture) : 60f;
		int seed = args.Length > 1 ? int.Parse (args [1]) : Environment.TickCount;
		Console.WriteLine ("Seed " + seed + ", " + seconds + " s");
		Load (seed);
		// This first frame wakes and starts every behaviour, so the board exists when it is
		// counted.
		Host.Step (1f / 60f);
		Console.WriteLine ("Board laid: " + GameObject.FindGameObjectsWithTag ("Ground").Length + " tiles");
		// Starting at 1 counts the step above. For 60 s this runs frames 1 to 3599, which makes
		// 3600 steps in all.
		for (int frame = 1; frame < seconds * 60f; frame++) Host.Step (1f / 60f);

		Console.WriteLine ("Tiles left: " + GameObject.FindGameObjectsWithTag ("Ground").Length);
		Console.WriteLine ("Enemies: " + Count ("Enemy"));
		Console.WriteLine ("Bonuses: " + Count ("Bonus"));
		Player player = GameObject.FindObjectOfType (typeof (Player)) as Player;
		Console.WriteLine ("Player life: " + player.GetLife () + " of " + player.GetMaxLife ());
	}

	/// <summary>
	/// Names lose "(Clone)" so copies group under their prefab name. For example, two Bombinos and
	/// one Minouche give "Bombinos 2, Minouche 1", and a tag with no objects gives an empty string.
	/// </summary>
	static string Count (string tag) {
		return string.Join (", ", GameObject.FindGameObjectsWithTag (tag)
			.GroupBy (o => o.name.Replace ("(Clone)", "")).Select (g => g.Key + " " + g.Count ()));
	}
}
