using UnityEngine;

public class LandingWindow : NGUIWindow {

	public FBConnectionWindow fbWindow;

	/// <summary>
	/// This opens itself only in the last branch. In the other cases it sends the player elsewhere
	/// and stays hidden.
	/// </summary>
	public override void Open ()
	{
		if (Singleton<Platform>.instance.target == Platform.Target.Facebook && !FB.IsLoggedIn)
		{
			// Returns here after the Facebook login, so Open runs again with FB.IsLoggedIn true.
			fbWindow.nextWindowType = typeof(LandingWindow);
			manager.OpenWindow<FBConnectionWindow>();
		}
		else if (Singleton<UserManager>.instance.user != null &&
		         (!Singleton<UserManager>.instance.user.has_account || Singleton<UserManager>.instance.user.is_guest))
		{
			// Guests and users without a full account go to the update screen, with back enabled.
			manager.GetWindow<AccountUpdateWindow>().EnableBackButton();
			manager.OpenWindow<AccountUpdateWindow>();
		}
		else if (PlayerPrefs.HasKey("UserEmail") &&								// If the player has an email login
		         PlayerPrefs.GetString("UserEmail") != string.Empty && 			// and it is not empty
		         Singleton<Platform>.instance.target == Platform.Target.Kongregate) 	// and the platform is Kongregate (i.e. no FB connect)
		{
			manager.OpenWindow<LoginWindow>();									// Open the login screen for them
		}
		else																	// Otherwise
		{																		
			base.Open();														// Open the title screen normally
		}
	}

	public void OnPlay()
	{
		manager.OpenWindow<CreateGuestAccountWindow>();
	}

	public void OnLogin()
	{
		if (Singleton<Platform>.instance.target == Platform.Target.Facebook)
		{
			// On Facebook, login goes through the Facebook window first, then LoginWindow.
			fbWindow.nextWindowType = typeof(LoginWindow);
			manager.OpenWindow<FBConnectionWindow>();
		}
		else
		{
			manager.OpenWindow<LoginWindow>();
		}
	}
}
