/*
 * Lets the current user upgrade their account by entering an email and a password, checking the
 * form locally before UserManager sends the update. Update drives two popups from shared state:
 * the email warning while the email field has focus, and the typo suggestion once focus leaves and
 * OnEmailChange has flagged the address. UpdateAccount checks isProcessing and the base class's
 * BeginProcessCredentials before sending. The server reply lands in AccountUpdateResponse, or in
 * OnError if the request fails.
 */
using UnityEngine;

public class AccountUpdateWindow : CredentialsWindow {

    public UILabel titleLabel;
    public UIInput confirmPasswordInput;
    public UIWidget backButton;
    public GUIStatePopup emailWarning;
    public EmailTypoPopup emailTypoCheck;

    bool isEmailMistyped;

    void Start()
    {
        errorBox.Hide();
    }

    public void GoToLogin()
    {
        manager.OpenWindow<LoginWindow>();
    }

    public void DisableBackButton()
    {
        backButton.alpha = 0f;
    }

    public void EnableBackButton()
    {
        backButton.alpha = 1f;
    }

    public override void Open()
    {
        base.Open();

        titleLabel.text = string.Format(Localization.Get("TUTORIAL_UPGRADE_TITLE"), Singleton<UserManager>.instance.user.name);

        if (Singleton<UserManager>.instance.user.is_guest)
        {
            Singleton<GA_GameSwitcher>.instance.SwitchToOtherGame();
        }
    }

    void OnLocalize()
    {
        titleLabel.text = string.Format(Localization.Get("TUTORIAL_UPGRADE_TITLE"), Singleton<UserManager>.instance.user.name);
        errorBox.OnLocalize();
    }

    void Update()
    {
        emailWarning.State = emailInput.isSelected;

        emailTypoCheck.State = !emailInput.isSelected && isEmailMistyped;
    }

    public void FixEmail()
    {
        emailTypoCheck.FixEmail(emailInput);
    }

    public void OnEmailChange()
    {
        // IsMistyped also writes its suggested address into the popup's rightEmail field, and
        // FixEmail later applies that suggestion to the input.
        isEmailMistyped = EmailUtil.IsMistyped(emailInput.value, out emailTypoCheck.rightEmail);
    }

    public void UpdateAccount()
    {
        if (isProcessing) return;

        // The mismatch check runs before the length check, so two different short passwords report
        // the mismatch.
        if (confirmPasswordInput.value != passwordInput.value)
        {
            errorBox.SetError("ERROR_BOX_UPDATE_PASSWORDS_DONT_MATCH");
            return;
        }

        // Passwords need at least six characters: "abc12" (length 5) is rejected and "abc123"
        // passes.
        if (passwordInput.value.Length < 6)
        {
            errorBox.SetError("ERROR_BOX_UPDATE_PASSWORD_SHORT");
            return;
        }

        if (!BeginProcessCredentials())
            return;

        errorBox.SetMessage("ERROR_BOX_UPDATE_UPDATING_ACCOUNT");
        isProcessing = true;

        Singleton<UserManager>.instance.UpdateAccount(emailInput.value, passwordInput.value)
            .OnJsonResponse<UpdateAccountResponse>(AccountUpdateResponse)
            .OnError(OnError);
    }

    void OnError()
    {
        isProcessing = false;
        errorBox.SetError("ERROR_BOX_DEFAULT_ERROR");
    }

    private void AccountUpdateResponse(UpdateAccountResponse response)
    {
        // A null user means the update failed. EndProcessCredentials below still runs for every
        // reply, whether it succeeded or failed.
        if (response.user == null)
        {
            if (response.error == "DuplicatedEmail")
            {
                errorBox.SetError("ERROR_BOX_UPDATE_EMAIL_IN_USE");
            }
            else
            {
                errorBox.SetError("ERROR_BOX_DEFAULT_ERROR_RELOAD");
                GA.API.Error.NewEvent(GA_Error.SeverityType.critical, response.stack);
            }
        }

        EndProcessCredentials();
    }
}
