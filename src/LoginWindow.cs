/*
 * Email login window built on CredentialsWindow. It prefills the last email saved in PlayerPrefs
 * and sends the credentials to UserManager.Login. It shows a wrong-info error when no user comes
 * back and a default error when the request fails.
 */
using UnityEngine;

public class LoginWindow : CredentialsWindow {

	private void Start()
	{
		if (PlayerPrefs.HasKey("UserEmail") && PlayerPrefs.GetString("UserEmail") != string.Empty)
		{
			emailInput.value = PlayerPrefs.GetString("UserEmail");
		}

		errorBox.Hide();
	}
	
	public void ForgotPassword()
	{
		manager.OpenWindow<ForgotPasswordWindow>();
	}
	
	public void CreateAcc()
	{
		manager.OpenWindow<CreateGuestAccountWindow>();
	}

	public void Login()
	{
		if (!BeginProcessCredentials()) { return; }
		
		errorBox.SetMessage("ERROR_BOX_LOGIN_CHECKING_CREDENTIALS");
		
		// Saved before the reply arrives, so even a failed attempt's email is prefilled next time.
		PlayerPrefs.SetString("UserEmail", emailInput.value);
		Singleton<UserManager>.instance.Login(emailInput.value,passwordInput.value).OnJsonResponse<UserModel>(LoginResponse)
			.OnError (OnResponseError);
	}
	
	private void OnResponseError ()
	{
		errorBox.SetError("ERROR_BOX_DEFAULT_ERROR");
		EndProcessCredentials();
	}
	
	private void LoginResponse(UserModel user)
	{
		if (user != null)
		{
		}
		else
		{
			errorBox.SetError("ERROR_BOX_LOGIN_WRONG_INFO");
		}
		
		// Ends processing in both branches so that Login can be pressed again.
		EndProcessCredentials();
	}
}
