/*
 * Guest sign-up window. It checks the nickname in nicknameInput and sends it to
 * UserManager.CreateGuestAccount; a non-null user sets the Photon player info and starts the
 * tutorial. The registering flag refuses a second request until the response arrives, and progress
 * and errors appear in errorBox.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class CreateGuestAccountWindow : NGUIWindow {

	public UIInput nicknameInput;
	public UIButton registerButton;
	public ErrorBox errorBox;

	private bool registering;

	private void Start()
	{
		registering = false;
		errorBox.Hide();
	}
	
	private void OnLocalize()
	{
		errorBox.OnLocalize();
	}
	
	public override void Open ()
	{
		base.Open ();

		Singleton<GA_GameSwitcher>.instance.SwitchToOtherGame();
		
		GA.API.Design.NewEvent("Metrics:Activation:Guest:New");
	}

	public void GoToLogin()
	{
		manager.OpenWindow<LoginWindow>();
	}

	public void OnNicknameSubmit()
	{
		nicknameInput.isSelected = false;
		CreateGuestAccount();
	}

	public void CreateGuestAccount()
	{
		if (registering) { return; }

		string nicknameToCheck = nicknameInput.value;

		// Accepts 3 to 16 characters: a letter, underscore or hyphen first, then 2 to 15 letters,
		// digits, spaces, underscores or hyphens. For example, "Ab" fails on length and "9lives"
		// fails on its first character.
		bool nicknameSuccess = Regex.IsMatch(nicknameToCheck, @"^[a-zA-Z_-][a-zA-Z 0-9_-]{2,15}$");

		if (!nicknameSuccess)
		{
			// Picks the message by testing the wrong length first, then a leading digit, and
			// otherwise reports some other bad character.
			if (nicknameToCheck.Length < 3 || nicknameToCheck.Length > 16)
				errorBox.SetError("ERROR_BOX_NICKNAME_SHORT");
			else if (Regex.IsMatch(nicknameToCheck, @"^[0-9].*$"))
				errorBox.SetError("ERROR_BOX_NICKNAME_NUMBER");
			else
				errorBox.SetError("ERROR_BOX_NICKNAME_INVALID");

			return;
		}

		registering = true;
		errorBox.SetMessage("ERROR_BOX_NICKNAME_VERIFYING");
		Singleton<UserManager>.instance.CreateGuestAccount(nicknameInput.value).OnJsonResponse<UserModel>(CreateGuestAccountResponse);
	}
	
	private void CreateGuestAccountResponse(UserModel response)
	{
		if (response != null)
		{
			PhotonController.instance.SetPlayerInformations();
			Singleton<TutorialInitialScreenController>.instance.BeginTutorial();
		}
		else
		{
			errorBox.SetError("ERROR_BOX_NICKNAME_UNAVAILABLE");
		}

		// Cleared in both branches so that a rejected name can be retried.
		registering = false;
	}
}
