// Stands in for the authored scene "Lobby"'s account parts: the profile widget and the objects shown by account kind
// (the account windows are the Tutorial scene's, where the start brings new users and guests).
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class LobbyScene
	{
		static void Profile()
		{
			var profile = Add<HomeProfileWidget>(root, "Home/Profile");
			profile.playerNameLabel = Label(profile.gameObject, "Name");
			profile.playerLevelLabel = Label(profile.gameObject, "Level");
			profile.playerXPBar = Add<UIProgressBar>(profile.gameObject, "XP");
			// Shown by account kind: the guests' reminder to save their account, the unverified email's notice (opening the inbox).
			Add<SetStateWhenGuest>(root, "Home/SaveAccount").stateWhenGuest = true;
			Button(root, "Home/VerifyEmail", "VERIFY EMAIL", notifications.OpenAtManagerLevel).gameObject.AddComponent<SetStateWhenGuest>().stateWhenNotVerified = true;
			// On Facebook only: invite friends to the game.
			Button(root, "Home/InviteFriends", "INVITE FRIENDS", () => Singleton<FacebookManager>.instance.FBInviteFriends()).gameObject.AddComponent<PlatformDependantWidget>().facebook = true;
		}
	}
}
