/*
 * Friend-request notification that loads its data in two chained server lookups: first the request
 * named by the notification's parameter, then the user who sent it. afterSetup fires only when
 * that user arrives, and the text is empty until then. Accepting confirms the request and calls
 * GetFriends when the reply comes. Declining refuses it. Both end in the base dismiss.
 */
using UnityEngine;

public class FriendRequestNotificationController : NotificationController
{
	private FriendshipRequestModel request;
	private UserModel friend;

	public override bool HasAction { get { return true; } }
	public override bool HasDismiss { get { return true; } }

	/// <summary>
	/// base.Setup is not called, so afterSetup is raised only after the user lookup and not here.
	/// </summary>
	public override void Setup (NotificationModel n)
	{
		model = n;

		FriendshipRequestModel.Find.Call (n.parameter.Value)
            .OnJsonResponse<FriendshipRequestModel> (OnReceivedRequest);
	}

	private void OnReceivedRequest (FriendshipRequestModel req)
	{
		request = req;

		if (request != null) {
			UserModel.Find.Call (req.friend).OnJsonResponse<UserModel> (OnReceivedUser);
		}
	}

	private void OnReceivedUser (UserModel user)
	{
		friend = user;

		if (afterSetup != null)
			afterSetup ();
	}

	public override string GetText()
	{
		if (friend != null) {
			var template = Localization.Get (TextKey);
			return string.Format (template, friend.name);
		} else {
			return string.Empty;
		}
	}

	public override void OnAction ()
	{
		// With no request loaded, accepting skips the server call but still dismisses.
		if (request != null)
			request.ConfirmFriendship.Call().OnResponse(Singleton<UserManager>.instance.GetFriends);

		base.OnDismiss ();
	}

	public override void OnDismiss ()
	{
		if (request != null)
			request.RefuseFriendship.Call();

		base.OnDismiss ();
	}
}
