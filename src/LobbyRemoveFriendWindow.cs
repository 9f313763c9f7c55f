/*
 * Confirms removing a friend, sends the removal, shows a processing panel, then reloads the friend
 * list and closes.
 */
using UnityEngine;

public class LobbyRemoveFriendWindow : NGUIAnimatedWindow 
{
	public UIWidget nameContent;
	public UIWidget processingContent;
	public UILabel description;

	private FriendInformation dbInfo;
	
	private static LobbyRemoveFriendWindow _instance = null;
	public static LobbyRemoveFriendWindow instance
	{
		get
		{
			if (_instance == null)
			{ _instance = GameObject.FindObjectOfType<LobbyRemoveFriendWindow>(); }
			
			return _instance;
		}
	}

	public void OpenAndSetup(FriendInformation friend)
	{	
		// The friend is stored for RemoveFriend, which sends the friend's id.
		dbInfo = friend;
		description.text = string.Format(Localization.Get("LOBBY_HOME_REMOVE_FRIENDS_POPUP_DESCRIPTION"), dbInfo.name);
		OpenAtManagerLevel();
	}
	
	public override void Open ()
	{
		base.Open();
		// Each opening shows the name panel again, in case a previous removal left the processing
		// panel visible.
		nameContent.alpha = 1f;
		processingContent.alpha = 0f;		
	}

	public void RemoveFriend()
	{
		// The response is not inspected; any response reloads the friends and closes the window.
		UserManager.instance.user.RemoveFriend.Call(dbInfo.id).OnResponse(UpdateUserFriends);
		TweenAlpha.Begin(nameContent.gameObject, 0.3f, 0);
		TweenAlpha.Begin(processingContent.gameObject, 0.3f, 1);
		(manager as PopupWindowManager).DisableClickToCancel ();
	}

	private void UpdateUserFriends()
	{
		UserManager.instance.GetFriends();
		CloseAtManagerLevel();
	}
}
