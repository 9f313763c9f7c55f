using UnityEngine;
using WebService;
using Xunit;

// The account windows (login, a guest's full account, forgot password, Facebook), the email verification notice and the
// lobby's profile, on the web service stand-in.
public class AccountTests : GameTest
{
	const string At = "TutorialGUI/";

	static bool InLobby(string name) => Application.loadedLevelName == "Lobby" && Text("Lobby/Home/Profile/Name") == name;

	WebServiceState.User User(string name, string email = null, bool onThisDevice = false)
	{
		var u = Web.State.AddUser(name, onThisDevice ? SystemInfo.deviceUniqueIdentifier : null, email, email == null ? null : "secret1");
		u.tutorial_status = "Completed";
		return u;
	}

	// The start on this device, until the Tutorial scene's account screen shows window T (the landing window sends guests to the
	// account update, and opens the Facebook connection on Facebook while nobody is logged in there).
	static void StartUntilOpen<T>(Platform.Target platform = Platform.Target.Standalone) where T : Window
	{
		Application.LoadLevel("Bootstrap");
		Assert.True(RunUntil(() => Object.FindObjectOfType<Platform>() != null));
		Platform.instance.target = platform;
		Assert.True(RunUntil(() => Opened<T>()));
	}

	void StartInLobby(string name)
	{
		Application.LoadLevel("Bootstrap");
		Assert.True(RunUntil(() => InLobby(name)));
	}

	[Fact]
	public void LoginRefusesABadEmailGivesTheServicesAnswerAndEntersTheLobby()
	{
		User("Ace", "ace@example.test");
		// A device that logged in by email before: the Kongregate build opens on the login window with that email.
		PlayerPrefs.SetString("UserEmail", "old@example.test");
		StartUntilOpen<LoginWindow>(Platform.Target.Kongregate);
		Assert.Equal("old@example.test", GameObject.Find(At + "Login/Email").GetComponent<UIInput>().value);

		Type(At + "Login/Email", "ace@example");
		Type(At + "Login/Password", "secret1");
		Click(At + "Login/Login");
		Assert.True(RunUntil(() => Text(At + "Login/ErrorBox/Message") == "Invalid email."));
		Assert.Equal("old@example.test", PlayerPrefs.GetString("UserEmail"));

		Type(At + "Login/Email", "ace@example.test");
		Type(At + "Login/Password", "wrong1");
		Click(At + "Login/Login");
		Assert.True(RunUntil(() => Text(At + "Login/ErrorBox/Message") == "Wrong email or password."));

		Type(At + "Login/Password", "secret1");
		Click(At + "Login/Login");
		Assert.True(RunUntil(() => InLobby("Ace")));
		Assert.Equal("ace@example.test", PlayerPrefs.GetString("UserEmail"));
	}

	[Fact]
	public void GuestSavesTheAccountAfterTheEmailTypoHint()
	{
		var guest = User("Rookie", onThisDevice: true);
		User("Taken", "taken@example.test");
		StartUntilOpen<AccountUpdateWindow>();
		Assert.Equal("Rookie, save your account", Text(At + "AccountUpdate/Title"));

		Type(At + "AccountUpdate/Email", "rookie@gmial.com");
		Assert.True(RunUntil(() => Text(At + "AccountUpdate/EmailTypo/Label").Contains("rookie@gmail.com")));
		Click(At + "AccountUpdate/EmailTypo");
		Assert.Equal("rookie@gmail.com", GameObject.Find(At + "AccountUpdate/Email").GetComponent<UIInput>().value);

		Type(At + "AccountUpdate/Password", "secret1");
		Type(At + "AccountUpdate/ConfirmPassword", "secret2");
		Click(At + "AccountUpdate/Update");
		Assert.Equal("Passwords don't match.", Text(At + "AccountUpdate/ErrorBox/Message"));

		Type(At + "AccountUpdate/ConfirmPassword", "secret1");
		Type(At + "AccountUpdate/Email", "taken@example.test");
		Click(At + "AccountUpdate/Update");
		Assert.True(RunUntil(() => Text(At + "AccountUpdate/ErrorBox/Message") == "Email already in use."));
		Assert.True(guest.is_guest);

		Type(At + "AccountUpdate/Email", "rookie@gmail.com");
		Click(At + "AccountUpdate/Update");
		Assert.True(RunUntil(() => InLobby("Rookie")));
		Assert.True(guest.has_account && !guest.is_guest);
		Assert.Equal("rookie@gmail.com", guest.email);
	}

	[Fact]
	public void ForgotPasswordAnswersWhetherTheEmailHasAnAccount()
	{
		User("Ace", "ace@example.test");
		StartUntilOpen<LandingWindow>();
		Click(At + "Landing/Login");
		Assert.True(RunUntil(() => Opened<LoginWindow>()));
		Click(At + "Login/ForgotPassword");
		Assert.True(RunUntil(() => Opened<ForgotPasswordWindow>()));

		Type(At + "ForgotPassword/Email", "nobody@example.test");
		Click(At + "ForgotPassword/OK");
		Assert.True(RunUntil(() => Text(At + "ForgotPassword/ErrorBox/Message") == "No user with this email."));
		Type(At + "ForgotPassword/Email", "ace@example.test");
		Click(At + "ForgotPassword/OK");
		Assert.True(RunUntil(() => Text(At + "ForgotPassword/ErrorBox/Message") == "Check your email."));

		Click(At + "ForgotPassword/Back");
		Assert.True(RunUntil(() => Opened<LoginWindow>()));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void FacebookLoginLinksTheAccountAndInvitesFriends(bool answersLack)
	{
		// The Facebook connection logs the sign-in stand-in's account in; no account is linked to it yet, so the landing window
		// follows, and logging in there links the account to it.
		var ace = User("Ace", "ace@example.test");
		StartUntilOpen<FBConnectionWindow>(Platform.Target.Facebook);
		// The profile may come without its currency, and the friends query may fail with no text: the login goes on.
		if (answersLack)
		{
			FacebookManager.instance.onLoginSuccess += () => FB.NextResult = new FBResult("{\"name\":\"" + FB.AccountName + "\"}");
			FacebookManager.instance.onReceivedPlayerFacebookInformations += () => FB.NextResult = new FBResult("", "friends query failed");
		}
		Assert.True(RunUntil(() => Opened<LandingWindow>()));
		Assert.Equal(FB.AccountName, FacebookManager.instance.facebookName);
		Click(At + "Landing/Login");
		Assert.True(RunUntil(() => Opened<LoginWindow>()));
		Type(At + "Login/Email", "ace@example.test");
		Type(At + "Login/Password", "secret1");
		Click(At + "Login/Login");
		Assert.True(RunUntil(() => InLobby("Ace") && ace.linked_account.facebook == FB.AccountId));

		Click("Lobby/Home/InviteFriends");
		Assert.Contains(GA.Events, e => e.Name == "Metrics:Referral:InvitedFriends");
	}

	[Fact]
	public void EmailVerificationNoticeSendsTheEmailAgain()
	{
		var ace = User("Ace", "ace@example.test", onThisDevice: true);
		Web.State.Notify(ace.id, "VERIFY_EMAIL", null);
		StartInLobby("Ace");

		// The unverified account's notice opens the inbox, where the notification offers to send the email again.
		Click("Lobby/Home/VerifyEmail");
		Assert.True(RunUntil(() => Opened<LobbyNotificationWindow>() && Text("Lobby/Popups/Notifications/Grid/Notification(Clone)/Content/Title") == "Verify your email"));
		const string notice = "Lobby/Popups/Notifications/Grid/Notification(Clone)/";
		Assert.Equal("Verify your email to earn bits.", Text(notice + "Content/Text"));
		Assert.Null(GameObject.Find(notice + "Content/Dismiss"));

		Assert.Equal("Send again", Text(notice + "Content/Action/Label"));
		Click(notice + "Content/Action");
		Assert.True(RunUntil(() => Web.State.VerificationEmails.Contains(ace.id)));
	}

	[Fact]
	public void ProfileShowsNameLevelAndXPAndTheObjectsOfTheAccountKind()
	{
		var ace = User("Ace", "ace@example.test", onThisDevice: true);
		ace.xp = 2500;
		StartInLobby("Ace");

		Assert.Equal("Lvl 03", Text("Lobby/Home/Profile/Level"));
		Assert.Equal(0.5f, GameObject.Find("Lobby/Home/Profile/XP").GetComponent<UIProgressBar>().value, 3);
		Assert.NotNull(GameObject.Find("Lobby/Home/VerifyEmail"));
		Assert.Null(GameObject.Find("Lobby/Home/SaveAccount"));

		// The Lobby built again (as after a match): the user's next look-up (verified, more XP) updates its widget and hides the notice.
		Application.LoadLevel("Lobby");
		EngineHost.RunFrames(2);
		ace.verified_email = true;
		ace.xp = 3200;
		UserManager.instance.UpdateUserInfo();
		Assert.True(RunUntil(() => Text("Lobby/Home/Profile/Level") == "Lvl 04"));
		Assert.Equal(0.2f, GameObject.Find("Lobby/Home/Profile/XP").GetComponent<UIProgressBar>().value, 3);
		Assert.Null(GameObject.Find("Lobby/Home/VerifyEmail"));

		ace.is_guest = true;
		UserManager.instance.UpdateUserInfo();
		Assert.True(RunUntil(() => GameObject.Find("Lobby/Home/SaveAccount") != null));
	}
}
