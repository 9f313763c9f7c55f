/*
 * Runs the onEnter or onExit delegate lists when a collider named PlayerBody enters or leaves the
 * trigger. It also draws the trigger volume as a wire cube in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContactTrigger : BaseBehaviour {
	
	public bool runOnceOnEntry;
	public bool runOnceOnExit;
	
	/// <summary>
	/// Set after the first run; with runOnceOnEntry or runOnceOnExit on, they stop later runs, and
	/// nothing here resets them.
	/// </summary>
	private bool hasRunEntry = false;
	private bool hasRunExit = false;	

	[HideInInspector]public List<EventDelegate> onEnter = new List<EventDelegate>();
	[HideInInspector]public List<EventDelegate> onExit = new List<EventDelegate>();

	private void OnTriggerEnter (Collider col)
	{
		if (runOnceOnEntry && hasRunEntry) { return; }

		if (col.name == "PlayerBody")
		{
			EventDelegate.Execute(onEnter);
			hasRunEntry = true;
		}
	}

	private void OnTriggerExit (Collider col)
	{
		if (runOnceOnExit && hasRunExit) { return; }

		if (col.name == "PlayerBody")
		{
			EventDelegate.Execute(onExit);
			hasRunExit = true;
		}
	}

	private void OnDrawGizmos ()
	{
		Gizmos.DrawWireCube(transform.position, transform.localScale);
	}
}
