/*
 * Collects a feedback message, sends it with the user id, and shows a thank-you alert.
 */
using UnityEngine;

public class LobbySubmitFeedbackWindow : NGUIAnimatedWindow 
{
	public UIInput messageInput;

	private void ClearFields()
	{
		messageInput.value=string.Empty;
	}

	public override void Open ()
	{
		// The input is cleared before the window opens, so each opening starts empty.
		ClearFields();
		base.Open ();
	}

	public void Submit()
	{
		if(messageInput.value!=string.Empty)
		{
			ApplicationModel.SubmitFeedback.Call(UserManager.instance.user.id, string.Empty,messageInput.text);
		}
		
		// The thank-you alert opens even when the message is empty and nothing is sent.
		LobbyAlertWindow.instance.OpenFeedbackAlert();
	}
}
