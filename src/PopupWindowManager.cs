/*
 * WindowManager that shows dimObject behind an open popup and hides it again on close. Closing
 * also switches off the active toggle in toggleGroup, where 0 means no group.
 */
using UnityEngine;

public class PopupWindowManager : WindowManager {
	
	public GameObject dimObject;
	public int toggleGroup;

	public override void OpenWindow(Window w)
	{
		base.OpenWindow(w);
		dimObject.collider.enabled = true;
		dimObject.SetActive(true);
	}

	public override void CloseWindow ()
	{
		base.CloseWindow ();
		dimObject.SetActive(false);

		if (toggleGroup != 0 && UIToggle.GetActiveToggle(toggleGroup) != null)
		{
			UIToggle.GetActiveToggle(toggleGroup).value = false;
		}
	}
	
	/// <summary>
	/// Turns off the dim collider until the next OpenWindow enables it again.
	/// </summary>
	public void DisableClickToCancel()
	{
		dimObject.collider.enabled = false;
	}
}
