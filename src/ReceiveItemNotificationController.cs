/*
 * Item notification that fetches the item named by its parameter and puts the item title into the
 * title and text, empty until it arrives. Its action opens the collection window, closes the
 * notification window and dismisses.
 */
using UnityEngine;

public class ReceiveItemNotificationController : NotificationController
{
	private ItemModel item;

	public override bool HasAction { get { return true; } }


	public override void Setup (NotificationModel n)
	{
		base.Setup (n);

		ItemModel.Get.Call(n.parameter.Value).OnJsonResponse<ItemModel>(OnReceiveItemInformation);
	}

	private void OnReceiveItemInformation (ItemModel item)
	{
		this.item = item;

		if (afterSetup != null)
			afterSetup ();
	}

	public override string GetTitle ()
	{
		var template = Localization.Get (TitleKey);
		return string.Format (template, item != null ? item.title : string.Empty);
	}

	public override string GetText()
	{
		var template = Localization.Get (TextKey);
		return string.Format (template, item != null ? item.title : string.Empty);
	}

	public override void OnDismiss ()
	{
		base.OnDismiss ();
	}

	public override void OnAction ()
	{
		LobbyCollectionWindow.instance.OpenAtManagerLevel ();
		LobbyNotificationWindow.instance.CloseAtManagerLevel ();

		// The base dismiss deletes the notification, just as a plain dismiss would.
		base.OnDismiss ();
	}
}
