/*
 * Displays one lobby notification. Setup binds the widget once to a NotificationController, copies
 * its title, text, image and button caption into the UI, and wires the action and dismiss buttons
 * to it. The controller's afterSetup event and OnLocalize redo that copy. afterDismiss fades the
 * widget out over 0.3 seconds, destroys it, and asks the window to refresh.
 */
using UnityEngine;

public class NotificationWidget : BaseBehaviour {

	public UILabel titleLabel;
	public UILabel textLabel;
	public UISprite image;
	public UIButton actionButton;
	public UILabel actionButtonLabel;
	public UIButton[] dismissButtons;
	public CenterContent centerContent;

	public LobbyNotificationWindow window;
	public NotificationController notification;
	private bool hasSetup = false;

	public void Setup(NotificationController notif) {
		// A second Setup call is ignored, so handlers are never added twice.
		if (hasSetup) return;
		notification = notif;
		notif.afterSetup += SetFields;
		notif.afterDismiss += OnDismiss;
		hasSetup = true;
		SetFields();
	}

	void OnDismiss() {
		TweenAlpha.Begin(gameObject, 0.3f, 0).AddOnFinished(DoDestroy);
	}

	void DoDestroy() {
		Destroy(gameObject);
		window.UpdateNotifications();
	}

	void OnLocalize() {
		if (hasSetup) SetFields();
	}

	void SetFields() {
		titleLabel.text = notification.GetTitle();
		textLabel.text = notification.GetText();
		actionButtonLabel.text = notification.GetActionButtonText();
		EventDelegate.Set(actionButton.onClick, notification.OnAction);
		foreach (var button in dismissButtons)
		{
			EventDelegate.Set(button.onClick, notification.OnDismiss);
		}
		image.spriteName = notification.GetImageName();

		actionButton.gameObject.SetActive(notification.HasAction);
		foreach (var button in dismissButtons)
		{
			button.gameObject.SetActive(notification.HasDismiss);
		}
		// An empty sprite name hides the image rather than showing a blank one.
		image.gameObject.SetActive(image.spriteName != string.Empty);

		centerContent.Center();
	}
}
