/*
 * Add-friend popup. Submitting a non-empty name sends a search-and-add request, fades the name
 * form out and a processing view in, and turns off click-to-cancel. The static response handler
 * then opens the matching alert.
 */
using UnityEngine;

[System.Serializable]
public class AddFriendResponse
{
	public string status, error;
}

public class LobbyAddFriendWindow : NGUIAnimatedWindow 
{
	private static LobbyAddFriendWindow _instance = null;
	public static LobbyAddFriendWindow instance {
		get
		{
			// Looked up on first access and then cached; if no such window is in the scene it
			// stays null and is searched for again next time.
			if (_instance == null) {
				_instance = FindObjectOfType<LobbyAddFriendWindow>();
			}
			return _instance;
		}
	}

	public UIInput nameInput;
	public UIWidget nameContent, processingContent;

	public override void Open ()
	{
		base.Open ();

		nameContent.alpha = 1f;
		processingContent.alpha = 0f;

		nameInput.value = string.Empty;
	}

	public void OnAddFriendSubmit()
	{
		if (nameInput.value != string.Empty) {
			Singleton<UserManager>.instance.user
				.SearchAndAddFriend.Call (nameInput.value)
                .OnJsonResponse<AddFriendResponse> (OnAddFriendResponse);

			TweenAlpha.Begin (nameContent.gameObject, 0.3f, 0f);
			TweenAlpha.Begin (processingContent.gameObject, 0.3f, 1f);
			(manager as PopupWindowManager).DisableClickToCancel ();
			nameInput.RemoveFocus ();
		}
	}

	public static void OnAddFriendResponse (AddFriendResponse response) 
	{
		if (response.status == "OK") {
			LobbyAlertWindow.instance.OpenFriendRequestSent ();
		} else {
			// An error value other than these three opens no alert.
			switch (response.error) {
				case "NotFound" 		: LobbyAlertWindow.instance.OpenFriendNotFoundAlert (); break;
				case "AlreadyFriends" 	: LobbyAlertWindow.instance.OpenAlreadyFriendsAlert (); break;
				case "ExistingRequest" 	: LobbyAlertWindow.instance.OpenExistingFriendRequestAlert (); break;
			}
		}
	}
}
