/*
 * Base for email and password windows. BeginProcessCredentials returns true only when no request
 * is in flight and the email passes EmailUtil.IsEmail, and it then sets isProcessing. Subclasses
 * call EndProcessCredentials when their request finishes, or later attempts are refused.
 */
using UnityEngine;

public class CredentialsWindow : NGUIWindow {

	public UIInput emailInput;
	public UIInput passwordInput;
	public UIButton createButton;
	public ErrorBox errorBox;

	protected bool isProcessing = false;

	public bool ValidateInput()
	{
		if (!EmailUtil.IsEmail(emailInput.value))
		{
			errorBox.SetError("ERROR_BOX_INVALID_EMAIL");
			return false;
		}

		errorBox.Hide();
		return true;
	}
	
	protected bool BeginProcessCredentials()
	{
		if (isProcessing || !ValidateInput()) { return false; }

		isProcessing = true;
		return true;
	}
	
	private void OnLocalize()
	{
		errorBox.OnLocalize();
	}

	protected void EndProcessCredentials()
	{
		isProcessing = false;
	}
}
