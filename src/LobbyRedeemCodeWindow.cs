/*
 * Lets the player enter a redeem code, sends it with the user id, and fades from the input to a
 * processing panel while it waits. The JSON reply is read into RedeemCodeResponse, and its error
 * field selects which alert to show.
 */
using System;
using UnityEngine;

/// <summary>
/// Its fields are filled from the server's JSON reply.
/// </summary>
[Serializable]
public class RedeemCodeResponse
{
	public bool foundItem;
	public string itemName;
	public string error;
}

public class LobbyRedeemCodeWindow : NGUIAnimatedWindow
{
	public UIInput codeInput;
	public UIWidget codeContent;
	public UIWidget processingContent;

	private static LobbyRedeemCodeWindow _instance = null;
	public static LobbyRedeemCodeWindow instance
	{
		get
		{
			if (_instance == null)
			{ _instance = GameObject.FindObjectOfType<LobbyRedeemCodeWindow>(); }
			
			return _instance;
		}
	}

	/// <summary>
	/// Each opening shows the input panel again and clears any previous code.
	/// </summary>
	public override void Open ()
	{
		base.Open();
		codeContent.alpha = 1f;
		processingContent.alpha = 0f;

		codeInput.value=string.Empty;
	}

	public void OnRedeemCodeSubmit()
	{
		// An empty code sends nothing and leaves the window as it is.
		if(codeInput.value!=string.Empty)
		{
			StoreModel.RedeemItem.Call(UserManager.instance.user.id, codeInput.value)
				.OnJsonResponse<RedeemCodeResponse>(this.OnRedeemCodeResponse);

			TweenAlpha.Begin(codeContent.gameObject, 0.3f, 0);
			TweenAlpha.Begin(processingContent.gameObject, 0.3f, 1);
			(manager as PopupWindowManager).DisableClickToCancel ();
		}
	}

	private void OnRedeemCodeResponse(RedeemCodeResponse response)
	{
		// A missing or empty error counts as success.
		if(string.IsNullOrEmpty(response.error))
		{
			LobbyAlertWindow.instance.OpenSuccessRedeemCodeAlert();
		}
		else
		{
			switch(response.error)
			{
				case "invalid":
					LobbyAlertWindow.instance.OpenInvalidRedeemCodeAlert();
					break;
				case "duplicated":
					LobbyAlertWindow.instance.OpenDuplicatedRedeemCodeAlert();
					break;
				case "taken":
					LobbyAlertWindow.instance.OpenUsedRedeemCodeAlert();
					break;
			}
		}
	}
}
