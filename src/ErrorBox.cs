/*
 * Serializable status area for NGUI windows. It shows a localized message or error by activating
 * the background and tinting it messageColor or errorColor.
 */
using UnityEngine;

[System.Serializable]
public class ErrorBox
{
	public UISprite background;
	public UILabel messageLabel;
	public Color messageColor;
	public Color errorColor;

	/// <summary>
	/// Holds the localization key rather than the translated text, so OnLocalize can translate it
	/// again after a language change; empty means nothing is shown.
	/// </summary>
	private string currentMessage = string.Empty;

	public void Hide()
	{
		background.gameObject.SetActive(false);
		messageLabel.text = string.Empty;

		currentMessage = string.Empty;
	}

	public void SetMessage(string message)
	{
		background.gameObject.SetActive(true);
		background.color = messageColor;
		messageLabel.text = Localization.Get(message);

		currentMessage = message;
	}

	public void SetError(string error)
	{
		background.gameObject.SetActive(true);
		background.color = errorColor;
		messageLabel.text = Localization.Get(error);

		currentMessage = error;
	}

	public void OnLocalize()
	{
		if (currentMessage != string.Empty)
		{
			messageLabel.text = Localization.Get(currentMessage);
		}
	}
}
