/*
 * Requests a password-reset token for the typed email and reports success or an unknown user in
 * errorBox. isProcessing refuses repeat requests and is cleared on a response or on an error.
 */
using UnityEngine;

public class ForgotPasswordWindow : NGUIWindow {
	
	public UIInput emailInput;
	public ErrorBox errorBox;

	public bool isProcessing = false;

	private void Start()
	{
		errorBox.Hide();
	}

	public void OnBack()
	{
		manager.OpenWindow<LoginWindow>();
	}

	private void OnLocalize()
	{
		errorBox.OnLocalize();
	}

	public void OnOK()
	{
		if (isProcessing) { return; }

		// Shown before validation, so an invalid email replaces it with the error at once.
		errorBox.SetMessage("ERROR_BOX_FORGOT_SEARCHING");

		if (!EmailUtil.IsEmail(emailInput.value))
		{
			errorBox.SetError("ERROR_BOX_INVALID_EMAIL");

			return;
		}

		isProcessing = true;
		ChangePasswordTokenModel.RequestChangePasswordToken.Call(emailInput.value)
			.OnBoolResponse(OnTokenResponse)
			.OnError(() => isProcessing = false);
	}

	private void OnTokenResponse(bool resp)
	{
		if (resp)
		{
			errorBox.SetMessage("ERROR_BOX_FORGOT_PASSWORD_SUCCESS");
		}
		else
		{
			errorBox.SetError("ERROR_BOX_FORGOT_NO_USER");
		}

		isProcessing = false;
	}
}
