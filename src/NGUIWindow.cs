/*
 * Opens and closes by fading widget alpha over 0.3 s and flips state immediately.
 */
using UnityEngine;

public class NGUIWindow : Window {

	public UIWidget widget;

	public override void Open ()
	{
		state = true;
		TweenAlpha.Begin(widget.gameObject, 0.3f, 1);
	}

	public override void Close ()
	{
		state = false;
		TweenAlpha.Begin(widget.gameObject, 0.3f, 0);
	}
}
