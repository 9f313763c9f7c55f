/*
 * Opens the shared alert popup with a localized message and button text. Each public event method
 * passes one fixed message key through OpenAlert. The window is found in the scene the first time
 * it is used and cached.
 */
using UnityEngine;

public class LobbyAlertWindow : NGUIAnimatedWindow
{
	public UILabel alertLabel;
	public UILabel buttonLabel;

	private static LobbyAlertWindow _instance = null;
	public static LobbyAlertWindow instance
	{
		get
		{
			if (_instance == null)
			{ _instance = GameObject.FindObjectOfType<LobbyAlertWindow>(); }

			return _instance;
		}
	}
	
	/// <summary>
	/// Both arguments are localization keys, not display text; the button key defaults to OK.
	/// </summary>
	public void OpenAlert(string messageKey,string messageButtonKey="OK")
	{
		alertLabel.text=Localization.Get(messageKey);
		buttonLabel.text=Localization.Get(messageButtonKey);
		// The window is opened through its manager rather than directly.
		manager.OpenWindow(this);
	}

	#region Events
	/// <summary>
	/// Shown after a feedback message is submitted.
	/// </summary>
	public void OpenFeedbackAlert()
	{				
		OpenAlert("ALERT_THANKS_FEEDBACK");
	}

	/// <summary>
	/// Shown when a bits payment completes.
	/// </summary>
	public void OpenPaymentAlert()
	{				
		OpenAlert("ALERT_PAYMENT_COMPLETE");
	}

	/// <summary>
	/// Shown for failures that have no more specific message, such as a failed purchase.
	/// </summary>
	public void OpenErrorAlert()
	{		
		OpenAlert("ALERT_DEFAULT_ERROR");
	}
	
	/// <summary>
	/// Shown when the player tries to buy an item that is already in the collection.
	/// </summary>
	public void OpenDuplicatedItemAlert()
	{		
		OpenAlert("ALERT_YOU_ALREADY_HAVE_IT");
	}

	/// <summary>
	/// Shown when the player's bits are fewer than the item's price.
	/// </summary>
	public void OpenInsuficientFundsAlert()
	{		
		OpenAlert("ALERT_NOT_ENOUGH_BITS");
	}
	
	public void OpenNoConnectivityAlert()	
	{		
		OpenAlert("ALERT_CANT_CONNECT_TO_SERVER");
	}

	public void OpenPingTooHighAlert()	
	{		
		OpenAlert("ALERT_PING_TOO_HIGH");
	}
	
	public void OpenSpeedHackAlert()	
	{		
		OpenAlert("ALERT_CHEATER");
	}

	/// <summary>
	/// This method and the next three show the outcomes of redeeming a code.
	/// </summary>
	public void OpenInvalidRedeemCodeAlert()	
	{		
		OpenAlert("ALERT_INVALID_REDEEM_CODE");
	}

	public void OpenUsedRedeemCodeAlert()	
	{		
		OpenAlert("ALERT_USED_REDEEM_CODE");
	}

	public void OpenDuplicatedRedeemCodeAlert()	
	{		
		OpenAlert("ALERT_DUPLICATED_REDEEM_CODE");
	}

	public void OpenSuccessRedeemCodeAlert()	
	{		
		OpenAlert("ALERT_REDEEM_CODE_SUCCESS");
	}
	
	public void OpenCouldntJoinRoomAlert()	
	{		
		OpenAlert("ALERT_COULDNT_JOIN_ROOM");
	}
	
	public void OpenDuplicatedLoginAlert()	
	{		
		OpenAlert("ALERT_ALREADY_PLAYING");
	}

	public void OpenFriendRequestSent()	
	{		
		OpenAlert("ALERT_FRIEND_REQUEST_SENT");
	}

	public void OpenFriendNotFoundAlert()	
	{		
		OpenAlert("ALERT_FRIEND_NOT_FOUND");
	}

	public void OpenAlreadyFriendsAlert()	
	{		
		OpenAlert("ALERT_ALREADY_FRIENDS");
	}
	
	public void OpenExistingFriendRequestAlert()	
	{		
		OpenAlert("ALERT_EXISTING_FRIEND_REQUEST");
	}

	public void OpenFeatureNotImplementedAlert()	
	{		
		OpenAlert("ALERT_FEATURE_NOT_IMPLEMENTED");
	}

	#endregion
}
