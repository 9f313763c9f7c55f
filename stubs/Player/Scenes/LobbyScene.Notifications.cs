// Stands in for the authored scene "Lobby": its notification inbox, a popup opened by its menu tab (which warns of
// notifications), with the widget prefab that it adds for each of the user's notifications.
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class LobbyScene
	{
		static LobbyNotificationWindow notifications;

		static void Notifications()
		{
			notifications = Window<LobbyNotificationWindow>(popups, "Notifications");
			notifications.notificationGrid = Add<UIGrid>(notifications.gameObject, "Grid");
			notifications.noNotificationMessage = Label(notifications.notificationGrid.gameObject, "None", "You have no notifications.").gameObject;
			notifications.notificationWidgetPrefab = NotificationWidgetPrefab();
			Warning(Tab("Notifications", notifications, PopupTabs).gameObject);
		}

		// The tab's warning: another sprite and colour, and particles, while the inbox has notifications.
		static void Warning(GameObject tab)
		{
			var sprite = tab.AddComponent<UISprite>();
			sprite.spriteName = "Notifications";
			tab.AddComponent<UIButton>();
			var style = tab.AddComponent<SetWidgetColorBasedOnButtonState>();
			style.target = sprite;
			style.normalStyle = new NGUIWidgetStyle { color = Color.white };
			style.hoverStyle = style.pressedStyle = style.normalStyle;
			style.disabledStyle = new NGUIWidgetStyle { color = Color.gray };
			var warning = tab.AddComponent<NotificationWarning>();
			warning.particle = Add<ParticleSystem>(tab, "Particles");
			warning.hasNotificationSpriteName = "NotificationsWarning";
			warning.hasNotificationSpriteColor = Color.yellow;
			warning.warningSprite = style;
		}

		static GameObject NotificationWidgetPrefab()
		{
			var go = new GameObject("Notification");
			var widget = go.AddComponent<NotificationWidget>();
			widget.titleLabel = Label(go, "Content/Title");
			widget.textLabel = Label(go, "Content/Text");
			widget.image = Add<UISprite>(go, "Content/Image");
			widget.actionButton = Button(go, "Content/Action", "");
			widget.actionButtonLabel = widget.actionButton.GetComponentInChildren<UILabel>();
			widget.dismissButtons = new[] { Button(go, "Content/Dismiss", ""), Button(go, "Close") };
			widget.centerContent = new CenterContent { topContainer = Add<EnvelopContent>(go, "Top"), content = Child(go, "Content").transform };
			return EngineHost.Prefab(go);
		}
	}
}
