/*
 * A connecting popup that the player cannot dismiss by clicking away.
 */
using UnityEngine;

public class LobbyConnectingWindow : NGUIAnimatedWindow
{
	private static LobbyConnectingWindow _instance = null;
	public static LobbyConnectingWindow instance
	{
		get
		{
			if (_instance == null)
			{ _instance = GameObject.FindObjectOfType<LobbyConnectingWindow>(); }

			return _instance;
		}
	}

	public override void Open ()
	{
		base.Open ();
		(manager as PopupWindowManager).DisableClickToCancel ();
	}
}
