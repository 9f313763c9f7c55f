/*
 * Base notification. GetController picks a subclass from the model's category string, falls back
 * to this class, and runs Setup. Localization keys are built from the category. The title and text
 * fill in the optional parameter when it has a value. Dismissing deletes the notification on the
 * server and raises afterDismiss.
 */
using System;
using UnityEngine;

public class NotificationController
{
	protected NotificationModel model;
	public Action afterSetup, afterDismiss;

	public static NotificationController GetController (NotificationModel n)
	{
		NotificationController c;

		switch (n.category) {
		case "VERIFY_EMAIL": c = new EmailNotificationController (); break;
		case "RECEIVE_ITEM": c = new ReceiveItemNotificationController (); break;
		case "MISSION_REWARD": c = new MissionRewardNotificationController (); break;
		case "FRIEND_REQUEST": c = new FriendRequestNotificationController (); break;
		default: c = new NotificationController (); break;
		}

		// Setup runs before the caller can attach afterSetup, so the caller's handler only sees a
		// raise that comes from a later asynchronous response.
		c.Setup (n);
		return c;
	}


	public int ID { get { return model.id; } }

	public virtual void Setup (NotificationModel n)
	{
		model = n;

		if (afterSetup != null)
			afterSetup ();
	}


	/// <summary>
	/// Category MISSION_REWARD gives NOTIFICATION_MISSION_REWARD_TITLE.
	/// </summary>
	public string TitleKey { get { return "NOTIFICATION_" + model.category + "_TITLE"; } }

	public string TextKey { get { return "NOTIFICATION_" + model.category + "_TEXT"; } }

	public string ActionTextKey { get { return "NOTIFICATION_" + model.category + "_ACTION_TEXT"; } }


	public virtual bool HasAction { get { return false; } }

	public virtual bool HasDismiss { get { return true; } }

	public virtual void OnAction ()
	{}

	public virtual void OnDismiss ()
	{
		NotificationModel.DeleteNotification.Call (model.id);

		if (afterDismiss != null)
			afterDismiss ();
	}

	public virtual string GetTitle ()
	{
		var template = Localization.Get (TitleKey);

		if (!model.parameter.HasValue) {
			return template;
		} else {
			return string.Format (template, model.parameter.Value);
		}
	}

	public virtual string GetText ()
	{
		var template = Localization.Get (TextKey);

		if (!model.parameter.HasValue) {
			return template;
		} else {
			return string.Format (template, model.parameter.Value);
		}
	}

	public virtual string GetActionButtonText ()
	{
		return Localization.Get (ActionTextKey);
	}

	public virtual string GetImageName()
	{
		return string.Empty;
	}
}
