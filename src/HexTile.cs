/*
 * One tile of the hex grid. It stores its grid position, collects its six neighbours and plays a
 * scale pulse softened by a damp value. Awake caches the tween and its original target;
 * HexBackground calls Setup, then FindSiblings once every tile exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HexTile : BaseBehaviour
{
	public UISprite sprite;

	private TweenScale tween;
	public IList<HexTile> siblings = new List<HexTile>();

	private int X { get; set; }
	private int Y { get; set; }
	private HexBackground Grid { get; set; }
	private Vector3 tweenTo = Vector3.one;


	public void Setup(HexBackground grid, int x, int y)
	{
		Grid = grid;
		X = x;
		Y = y;
	}

	public void FindSiblings()
	{	
		var relatives = new [] {
			new[]{X-1, Y-1},
			new[]{X+0, Y-1},
			new[]{X+1, Y-1},
			new[]{X+1, Y+0},
			new[]{X+0, Y+1},
			new[]{X-1, Y+0}
		};

		// Odd columns are offset by half a tile, so they use a different set of row offsets for
		// their neighbours.
		if (X % 2 == 1) {
			relatives = new[]{
				new[]{X-1, Y+0},
				new[]{X+0, Y-1},
				new[]{X+1, Y+0},
				new[]{X+1, Y+1},
				new[]{X+0, Y+1},
				new[]{X-1, Y+1}
			};
		}

		foreach (var relative in relatives) {
			// Off-grid neighbours are stored as null, so the list keeps six entries in direction
			// order.
			siblings.Add (Grid.GetTileAt (relative [0], relative [1]));
		}
	}

	public HexTile GetRandomSibling(ref int direction)
	{
		var rand = UnityEngine.Random.Range (0, 4);

		switch (rand) {
		case 0:
			direction--;
			break;
		case 1:
			direction++;
			break;
		default:
			break;
		}

		// Wraps the direction into 0 to 5: turning left from 0 gives -1, and (-1 + 6) % 6 = 5.
		direction = (direction + 6) % 6;

		return siblings [direction];
	}

	public void Animate(float damp)
	{
		if (tween.enabled)
			return;

		// Damp 0 gives the full original target, and damp 1 gives a scale of one.
		tween.to = Vector3.Lerp (tweenTo, Vector3.one, damp);
		tween.ResetToBeginning ();
		tween.PlayForward ();
	}


	private void Awake()
	{
		tween = this.GetComponentSafe<TweenScale> ();
		tweenTo = tween.to;
	}
}
