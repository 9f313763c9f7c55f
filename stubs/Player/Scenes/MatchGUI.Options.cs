// Stands in for the authored in-game GUI of the map scenes: the menu's sound and full-screen controls on its options panel,
// and its game link panel (the user's link, copied or shared), with the sound options and link shortener they call.
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class MatchGUI
	{
		static void MenuOptions(GameObject menu)
		{
			var sounds = Root("SoundOptions").AddComponent<SoundOptions>();
			sounds.audioControllerPackage = "AudioController";
			var sound = Gui<SoundGUI>(menu, "Options/Panel/Sounds");
			var slider = sound.gameObject.AddComponent<UISlider>();
			EventDelegate.Add(slider.onChange, sound.OnVolumeChange);
			var full = Gui<FullScreenGUI>(menu, "Options/Panel/FullScreen");
			full.button = full.gameObject.AddComponent<UISprite>();
			full.fullscreenSprite = "FullScreen";
			full.windowedSprite = "Windowed";
			Button(full.gameObject, "Button", "FULL SCREEN", full.HandleFullscreen);

			Root("BitLy", typeof(BitLyController));
			var link = Window<GameLinkMenuGUI>(menu, "GameLink");
			link.gameLinkWidget = LinkWidget(menu, "GameLink/Panel/Widget");
			Button(menu, "Sidebar/Buttons/GameLink", "GAME LINK", link.Toggle);
		}

		/// <summary>The user's game link widget at the path (the match menu's and the Lobby's): the link, copied, or shared on Facebook.</summary>
		public static GameLinkWidget LinkWidget(GameObject parent, string path)
		{
			var link = Gui<GameLinkWidget>(parent, path);
			link.linkLabel = Label(link.gameObject, "Link");
			Button(link.gameObject, "Copy", "COPY", link.CopyGameLink);
			Button(link.gameObject, "Share", "SHARE", link.ShareGameOnFB).gameObject.AddComponent<PlatformDependantWidget>().facebook = true;
			return link;
		}
	}
}
