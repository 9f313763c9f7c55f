// Stands in for the authored scenes' account parts: the lobby's profile widget and account-kind objects, and the account
// windows (landing, guest nickname, login, account update, forgot password, Facebook connection) with their window manager.
using System.Collections.Generic;
using UnityEngine;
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
			Button(root, "Home/VerifyEmail", "", notifications.OpenAtManagerLevel).gameObject.AddComponent<SetStateWhenGuest>().stateWhenNotVerified = true;
			// On Facebook only: invite friends to the game.
			Button(root, "Home/InviteFriends", "", () => Singleton<FacebookManager>.instance.FBInviteFriends()).gameObject.AddComponent<PlatformDependantWidget>().facebook = true;
		}

		/// <summary>
		/// The account windows on `screen`, with their WindowManager on it (the landing window first, opened at Start): the account
		/// screen that TutorialInitialScreenController's object carries (it opens AccountUpdateWindow through its own WindowManager),
		/// where the start brings new users and guests, and where a login or an account update leaves the tutorial for the lobby.
		/// </summary>
		public static WindowManager AccountWindows(GameObject screen)
		{
			var manager = screen.AddComponent<WindowManager>();
			manager.windows = new List<Window>();
			var landing = Window<LandingWindow>(manager, "Landing");
			Button(landing.gameObject, "Play", "", landing.OnPlay);
			Button(landing.gameObject, "Login", "", landing.OnLogin);

			var guest = Window<CreateGuestAccountWindow>(manager, "CreateGuestAccount");
			guest.nicknameInput = TextInput(guest.gameObject, "Nickname");
			EventDelegate.Add(guest.nicknameInput.onSubmit, guest.OnNicknameSubmit);
			guest.registerButton = Button(guest.gameObject, "Register", "", guest.CreateGuestAccount);
			guest.errorBox = Messages(guest.gameObject);
			Button(guest.gameObject, "Login", "", guest.GoToLogin);

			var login = Credentials(Window<LoginWindow>(manager, "Login"));
			EventDelegate.Add(login.passwordInput.onSubmit, login.Login);
			Button(login.gameObject, "Login", "", login.Login);
			Button(login.gameObject, "ForgotPassword", "", login.ForgotPassword);
			Button(login.gameObject, "CreateAccount", "", login.CreateAcc);

			var update = Credentials(Window<AccountUpdateWindow>(manager, "AccountUpdate"));
			update.titleLabel = Label(update.gameObject, "Title");
			update.confirmPasswordInput = TextInput(update.gameObject, "ConfirmPassword");
			EventDelegate.Add(update.emailInput.onChange, update.OnEmailChange);
			EventDelegate.Add(update.confirmPasswordInput.onSubmit, update.UpdateAccount);
			update.backButton = Button(update.gameObject, "Back", "", update.GoToLogin).gameObject.AddComponent<UIWidget>();
			update.emailWarning = Add<GUIStatePopup>(update.gameObject, "EmailWarning");
			update.emailTypoCheck = Add<EmailTypoPopup>(update.gameObject, "EmailTypo");
			update.emailTypoCheck.animator = update.emailTypoCheck.gameObject.AddComponent<Animator>();
			update.emailTypoCheck.label = Label(update.emailTypoCheck.gameObject, "Label");
			update.emailTypoCheck.textColor = Color.white;
			update.emailTypoCheck.emailColor = Color.yellow;
			Button(update.gameObject, "EmailTypo", null, update.FixEmail);
			Button(update.gameObject, "Update", "", update.UpdateAccount);

			var forgot = Window<ForgotPasswordWindow>(manager, "ForgotPassword");
			forgot.emailInput = TextInput(forgot.gameObject, "Email");
			forgot.errorBox = Messages(forgot.gameObject);
			Button(forgot.gameObject, "OK", "", forgot.OnOK);
			Button(forgot.gameObject, "Back", "", forgot.OnBack);

			var fb = Window<FBConnectionWindow>(manager, "FacebookConnection");
			fb.loadingWidget = Widget(fb.gameObject, "Loading");
			fb.connectWidget = Widget(fb.gameObject, "Connect");
			Button(fb.gameObject, "Connect/Login", "", fb.Login);
			Button(fb.gameObject, "Connect/Skip", "", fb.SkipApp);
			landing.fbWindow = fb;
			return manager;
		}

		static T Credentials<T>(T window) where T : CredentialsWindow
		{
			window.emailInput = TextInput(window.gameObject, "Email");
			window.passwordInput = TextInput(window.gameObject, "Password");
			window.errorBox = Messages(window.gameObject);
			return window;
		}

		/// <summary>The message box of an account window: its background and, on it, the message.</summary>
		static ErrorBox Messages(GameObject window)
		{
			var background = Add<UISprite>(window, "ErrorBox");
			return new ErrorBox { background = background, messageLabel = Label(background.gameObject, "Message"),
				messageColor = Color.white, errorColor = Color.red };
		}
	}
}
