/*
 * Notification with an action and no dismiss; the action asks the server to send a verification
 * email for the signed-in user's id.
 */
using UnityEngine;

public class EmailNotificationController : NotificationController
{
	public override bool HasAction { get { return true; } }
	public override bool HasDismiss { get { return false; } }

	public override string GetImageName ()
	{
		return "GetBitsImg";
	}

	public override void OnAction ()
	{
		EmailVerificationTokenModel.SendEmailVerification.Call (Singleton<UserManager>.instance.user.id);
	}
}
