/*
 * A payment-processing popup that the player cannot dismiss by clicking away.
 */
using UnityEngine;

public class LobbyPaymentProcessingWindow : NGUIAnimatedWindow 
{
	private static LobbyPaymentProcessingWindow _instance = null;
	public static LobbyPaymentProcessingWindow instance
	{
		get
		{
			if (_instance == null)
			{ _instance = GameObject.FindObjectOfType<LobbyPaymentProcessingWindow>(); }
			
			return _instance;
		}
	}

	public override void Open ()
	{
		base.Open ();
		(manager as PopupWindowManager).DisableClickToCancel ();
	}
}
