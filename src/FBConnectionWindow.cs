/*
 * Facebook login step. Opening the window starts LoginWithFacebook with the loading widget shown,
 * and a failed login swaps in the connect widget so the user can retry or skip. After a successful
 * login it asks UserManager to check for a returning user and routes on the result. With no user
 * it opens nextWindowType, an account that needs creation goes to AccountUpdateWindow with back
 * disabled, and otherwise the lobby or the tutorial loads.
 */
using UnityEngine;

public class FBConnectionWindow : NGUIWindow {
	
	public System.Type nextWindowType;

	public UIWidget loadingWidget;
	public UIWidget connectWidget;

	private void Start()
	{
		Singleton<FacebookManager>.instance.onLoginComplete += OnLoginComplete;
		Singleton<FacebookManager>.instance.onLoginFail += OnLoginFail;
	}

	private void OnDestroy()
	{
		// The null check lets teardown proceed when the FacebookManager singleton no longer
		// exists.
		if (Singleton<FacebookManager>.instance != null)
		{
			Singleton<FacebookManager>.instance.onLoginComplete -= OnLoginComplete;
			Singleton<FacebookManager>.instance.onLoginFail -= OnLoginFail;
		}
	}

	public override void Open ()
	{
		base.Open ();

		Login();
	}

	public void Login()
	{
		loadingWidget.alpha = 1;
		connectWidget.alpha = 0;
		Singleton<FacebookManager>.instance.LoginWithFacebook();
	}

	public void SkipApp()
	{
		manager.OpenWindow(nextWindowType);
	}

	private void OnLoginComplete()
	{
		Singleton<UserManager>.instance.onUserUpdate+= AfterDatabaseCheck;
		Singleton<UserManager>.instance.CheckReturningUserFromFacebook();
	}
	
	private void AfterDatabaseCheck()
	{
		// Unsubscribes first, so this routing runs once for each login check.
		Singleton<UserManager>.instance.onUserUpdate -= AfterDatabaseCheck;
		
		if (Singleton<UserManager>.instance.user == null)
		{
			manager.OpenWindow(nextWindowType);
		}
		else if (Singleton<UserManager>.instance.ShouldGoToAccountCreationScreen())
		{
			manager.GetWindow<AccountUpdateWindow>().DisableBackButton();
			manager.OpenWindow<AccountUpdateWindow>();
		}
		else if (!TutorialFlow.instance.ShouldPlayTutorial())
		{
			LevelLoader.instance.LoadLevel("Lobby", true);
		}
		else
		{
			Singleton<TutorialInitialScreenController>.instance.BeginTutorial();
		}
	}

	private void OnLoginFail()
	{
		loadingWidget.alpha = 0;
		connectWidget.alpha = 1;
	}

}
