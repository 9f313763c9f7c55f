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
			link.gameLinkWidget = Gui<GameLinkWidget>(menu, "GameLink/Panel/Widget");
			link.gameLinkWidget.linkLabel = Label(link.gameLinkWidget.gameObject, "Link");
			Button(link.gameLinkWidget.gameObject, "Copy", "COPY", link.gameLinkWidget.CopyGameLink);
			Button(link.gameLinkWidget.gameObject, "Share", "SHARE", link.gameLinkWidget.ShareGameOnFB).gameObject.AddComponent<PlatformDependantWidget>().facebook = true;
			Button(menu, "Sidebar/Buttons/GameLink", "GAME LINK", link.Toggle);
		}
	}
}
