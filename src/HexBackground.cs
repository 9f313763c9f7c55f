/*
 * Fills the screen with a grid of hex tiles and runs an endless ripple animation across them.
 * Start sizes the grid from the UI root height and the camera aspect. It then places the tiles
 * column by column, with odd columns moved by half a tile height, links each tile to its
 * neighbours and starts the wave coroutine. Tiles are stored so GetTileAt can find them at index x
 * * GridHeight + y.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class HexBackground : BaseBehaviour
{
	public HexTile hexTile;
	public GameObject container;

	[Range(0, 0.5f)]
	public float spreadDelay = 0.3f;
	[Range(0, 0.5f)]
	public float dampDecay = 0.1f;
	[Range(0, 0.5f)]
	public float dampDecayVariance = 0.1f;
	[Range(0.1f, 2f)]
	public float waitDelay = 1f;
	[Range(0, 1f)]
	public float waitDelayVariance = 0.5f;

	private IList<HexTile> tiles = new List<HexTile> ();
	private int GridWidth { get; set; }
	private int GridHeight { get; set; }


	public HexTile GetTileAt(int x, int y)
	{
		if (x >= 0 && x < GridWidth && y >= 0 && y < GridHeight) {
			// With GridHeight 10, tile (2, 3) is at index 23; coordinates off the grid give null,
			// which FindSiblings stores as a missing neighbour.
			return tiles [x * GridHeight + y];
		} else return null;
	}

	private void Start ()
	{
		// Get max visible space on screen
		var max = Vector2.zero;
		max.y = UIRoot.list[0].activeHeight;
		max.x = max.y * Camera.main.aspect;

		// Calculate tile count
		GridWidth = Mathf.CeilToInt (max.x / (hexTile.sprite.width * 0.75f)) + 1;
		// Columns are spaced three quarters of a tile width apart, so a 1600-wide view with
		// 100-wide sprites gets ceil(1600 / 75) + 1 = 23 columns; rows get two extra.
		GridHeight = Mathf.CeilToInt (max.y / hexTile.sprite.height) + 2;

		// Generate tiles
		for (var x = 0; x < GridWidth; x++)
		{
			for(var y = 0; y < GridHeight; y++)
			{
				var go = NGUITools.AddChild (container, hexTile.gameObject);
				var hex = GameObjectExtensions.GetComponentSafe<HexTile> (go);

				var pos = Vector2.zero;
				pos.x = x * hexTile.sprite.width * 0.75f;
				// y - 1 places the first row one tile height before -max.y.
				pos.y = (y-1)*hexTile.sprite.height - max.y;

				if(x % 2 == 1)
					pos.y += hexTile.sprite.height * 0.5f;

				go.transform.localPosition = pos;

				hex.Setup (this, x, y);
				tiles.Add (hex);
			}
		}

		// Find siblings
		foreach (var tile in tiles) {
			// Runs only after every tile exists, because GetTileAt reads the complete list.
			tile.FindSiblings ();
		}

		StartCoroutine (AnimateWaveLike ());
	}


	/// <summary>
	/// Each round starts at a random tile and spreads one ring at a time. Tiles in beginSet
	/// animate. After spreadDelay, every finished tile adds its unvisited neighbours, each with the
	/// tile's damp plus dampDecay and a random variance. A tile whose damp is above 1 stops
	/// spreading, so the wave fades out. Both sets are then cleared and the coroutine waits before
	/// the next round.
	/// </summary>
	private IEnumerator AnimateWaveLike()
	{
		ICollection<HexTile> beginSet = new HashSet<HexTile> ();
		ICollection<HexTile> endSet = new HashSet<HexTile> ();
		IDictionary<HexTile, float> damps = new Dictionary<HexTile, float> ();

		while (true) {
			beginSet.Add (tiles [UnityEngine.Random.Range (0, tiles.Count)]);
			damps [beginSet.First ()] = 0;

			while (beginSet.Count > 0)
			{
				foreach (var tile in beginSet) {
					tile.Animate (damps [tile]);
					endSet.Add (tile);
				}
				beginSet.Clear ();

				yield return new WaitForSeconds (spreadDelay);

				foreach (var tile in endSet) {
					if(damps [tile] > 1)
						continue;

					foreach (var sibling in tile.siblings) {
						if (sibling != null && !endSet.Contains (sibling)) {
							beginSet.Add (sibling);

							// With dampDecay 0.1 and variance 0.1, each ring adds between 0 and
							// 0.2, so the damp needs at least six rings to pass 1.
							var variance = dampDecayVariance * UnityEngine.Random.Range (-1f, 1f);
							damps [sibling] = damps [tile] + dampDecay + variance;
						}
					}
				}
			}

			beginSet.Clear ();
			endSet.Clear ();

			yield return new WaitForSeconds (UnityEngine.Random.Range (waitDelay, waitDelay + waitDelayVariance));
		}
	}

	/// <summary>
	/// Walks from a random tile through one neighbour at a time, turning by at most one direction
	/// per step. Each step animates with a damp that grows by dampDecay, until the damp reaches 1.
	/// </summary>
	private IEnumerator AnimatePathLike()
	{
		while (true) {
			var tile = tiles [UnityEngine.Random.Range (0, tiles.Count)];
			var direction = UnityEngine.Random.Range (0, 6);

			var damp = 0f;
			while (damp < 1f) {
				// A null neighbour means the path has left the grid, which ends this walk.
				tile = tile.GetRandomSibling (ref direction);
				if (tile == null)
					break;

				tile.Animate (damp);
				yield return new WaitForSeconds (spreadDelay);

				damp += dampDecay;
			}

			yield return new WaitForSeconds (UnityEngine.Random.Range (waitDelay, waitDelay + waitDelayVariance));
		}
	}
}
