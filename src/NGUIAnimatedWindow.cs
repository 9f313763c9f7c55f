/*
 * Window driven by an Animator: Open and Close fire triggers, and it counts as closed only once
 * layer 0 is in closedState.
 */
using UnityEngine;

public class NGUIAnimatedWindow : Window {
	public Animator animator;
	public string closedState = "Closed";

	public override bool IsClosed
	{
		get
		{
			return animator.GetCurrentAnimatorStateInfo(0).IsName(closedState);
		}
	}

	public override void Open ()
	{
		animator.SetTrigger("Open");
	}

	public override void Close ()
	{
		animator.SetTrigger("Close");
	}
}
