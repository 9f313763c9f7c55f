/*
 * Shows a shortened invite link for joining the local user and lets the player copy it or post it
 * to a Facebook feed, logging analytics events for share attempts and results. Start clears the
 * label, builds the long link from the app URL and the user id, and fills the label when the
 * shortener calls back. onGameLinkAction fires after a copy and after each share result.
 */
using UnityEngine;
using Facebook;

public class GameLinkWidget : GUIWidget {
	public UILabel linkLabel;
	public GUIMessage onGameLinkAction;

	private const string FriendIdParamCode = "JoinFriend";


	void Start () {
		UpdateLinkLabel(string.Empty);
		// Produces the app URL followed by "?JoinFriend=" and the user's id.
		string link = FacebookManager.instance.AppUrl + "?" + FriendIdParamCode + "=" + UserManager.instance.user.id;
		BitLyController.instance.ShortenLink(link, UpdateLinkLabel);
	}

	protected override void ShowWidget ()
	{
		// The widget is never shown in the Tutorial level.
		if (Application.loadedLevelName != "Tutorial") {
			base.ShowWidget ();
		}
	}

	private void UpdateLinkLabel(string label) {
		// The shortened link is unescaped before display; copy and share both use this displayed
		// text.
		linkLabel.text = WWW.UnEscapeURL(label);
	}

	public void CopyGameLink() {
		// A TextEditor built off-screen is used only to put the label text on the system
		// clipboard.
		TextEditor textEditor = new TextEditor();
		textEditor.content = new GUIContent ( linkLabel.text );
		textEditor.SelectAll ();
		textEditor.Copy ();
		
		if (onGameLinkAction != null) {
			onGameLinkAction();
		}
	}
	
	public void ShareGameOnFB() {
			string link = linkLabel.text;
		    FB.Feed(string.Empty, link, "I Challenge you all!", "Come play project tilt with me!", "Click on the link above to join me in the endless mayhem!", "http://www.studio.example/img/Tilt-share.jpg", string.Empty, string.Empty, string.Empty, "FriendInvite", null, ShareCallback);
			GA.API.Design.NewEvent("Metrics:Referral:GameLink:TryShare");
	}

	private void ShareCallback(FBResult result) {
			FacebookShareRequestData data = FacebookDataHandler.GetFBResultObject<FacebookShareRequestData>(result);
			if (!data.cancelled) {
					InGameNotification.instance.NotifyMessage ("Share successful");
					GA.API.Design.NewEvent("Metrics:Referral:GameLink:ShareSuccess");
			} else {
					GA.API.Design.NewEvent("Metrics:Referral:GameLink:ShareCancel");
			}

			if (onGameLinkAction != null) {
					onGameLinkAction();
			}
	}

}
