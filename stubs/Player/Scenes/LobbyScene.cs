// Stands in for the authored scene "Lobby": the UI root with LobbyController, the two window managers (main windows opened by
// the menu tabs; popups over a dimmer) and each area's windows and widgets, built in one partial file an area.
using System.Collections.Generic;
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class LobbyScene
	{
		/// <summary>Menu tab groups: the main windows' tabs, and the popups' tabs (switched off when a popup closes).</summary>
		const int MainTabs = 1, PopupTabs = 2;
		static GameObject root;
		static WindowManager windows;
		static PopupWindowManager popups;

		public static void Build()
		{
			root = Root("Lobby", typeof(UIRoot), typeof(LobbyController), typeof(AutoKickWarning));
			windows = Add<WindowManager>(root, "Windows");
			windows.windows = new List<Window>();
			windows.startOpen = false;
			popups = Add<PopupWindowManager>(root, "Popups");
			popups.windows = new List<Window>();
			popups.startOpen = false;
			popups.toggleGroup = PopupTabs;
			// Clicking the dimmer beside a popup closes it, unless the popup disabled that (DisableClickToCancel).
			popups.dimObject = Child(popups.gameObject, "Dim", typeof(BoxCollider));
			Button(popups.gameObject, "Dim", null, popups.CloseWindow);
			popups.dimObject.SetActive(false);

			// Each area adds its windows to `windows` or `popups` and its tabs to "Menu".
			Alerts();
			Notifications();
			Profile();
			Social();
			Store();
		}

		static void Alerts()
		{
			var alert = Window<LobbyAlertWindow>(popups, "Alert");
			alert.alertLabel = Label(alert.gameObject, "Text");
			alert.buttonLabel = Button(alert.gameObject, "Button", "", alert.CloseAtManagerLevel).GetComponentInChildren<UILabel>();
		}

		/// <summary>
		/// A window of type T at the manager's child `name`, put in its list, with what its base class shows it by:
		/// an NGUIWindow fades its widget, an NGUIAnimatedWindow plays its animator's Open/Close.
		/// </summary>
		static T Window<T>(WindowManager manager, string name) where T : Window
		{
			var go = Child(manager.gameObject, name);
			if (typeof(NGUIAnimatedWindow).IsAssignableFrom(typeof(T))) WindowAnimated(go);
			var w = go.AddComponent<T>();
			if (w is NGUIWindow nw) nw.widget = go.AddComponent<UIWidget>();
			if (w is NGUIAnimatedWindow aw) aw.animator = go.GetComponent<Animator>();
			manager.windows.Add(w);
			return w;
		}

		// An authored window animator: starts "Closed"; the "Close" and "Open" triggers move it to "Closed" and "Opened".
		static Animator WindowAnimated(GameObject go) =>
			TriggerAnimated(go, "Closed", new[] { "Close", "Open" }, new[] { "Closed", "Opened" });

		/// <summary>A menu tab at Menu/name: a toggle in the group whose MenuTab opens the window when the tab is selected.</summary>
		static MenuTab Tab(string name, Window window, int group)
		{
			var tab = Toggle(root, "Menu/" + name, false, group).gameObject.AddComponent<MenuTab>();
			tab.windowToOpen = window;
			tab.canBeNone = group == PopupTabs;
			return tab;
		}
	}

}
