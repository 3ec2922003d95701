using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene is static: the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene, runs its first frame (GameManager starts the board), and drives
/// the stand-in's frames as the start does.
/// </summary>
public abstract class SceneTest {
	protected BoardManager board;
	protected StringWriter log = new StringWriter ();

	protected SceneTest () {
		Console.SetOut (log);
		Scene.Load (11);
		Run (1f / 60f);
		board = GameManager.instance.GetComponent<BoardManager> ();
	}

	protected static void Run (float seconds) {
		for (int frame = 0; frame < Math.Round (seconds * 60f); frame++) Host.Step (1f / 60f);
	}

	protected static GameObject[] All (string tag) {
		return GameObject.FindGameObjectsWithTag (tag);
	}

	protected static Player player {
		get { return (Player)UnityEngine.Object.FindObjectOfType (typeof (Player)); }
	}

	protected static GroundTile TileAt (float x, float y) {
		GameObject tile = All ("Ground").FirstOrDefault (g => g.transform.position.x == x && g.transform.position.y == y);
		return tile == null ? null : tile.GetComponent<GroundTile> ();
	}

	// Puts the enemy on the tile through GroundTile and returns it.
	protected static GameObject Place (GroundTile tile, GameObject prefab) {
		GameObject[] before = All ("Enemy");
		Assert.True (tile.AddBombino (prefab));
		return All ("Enemy").Except (before).Single ();
	}

	protected static GameObject Swing (float x, float y) {
		GameObject slash = new GameObject ("Slash") { tag = "Attack" };
		slash.transform.position = new Vector3 (x, y);
		slash.AddComponent<BoxCollider2D> ().isTrigger = true;
		slash.AddComponent<Slash> ();
		return slash;
	}

	protected int Count (string text) {
		return log.ToString ().Split (text).Length - 1;
	}
}
