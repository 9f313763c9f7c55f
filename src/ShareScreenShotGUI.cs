/*
 * Lets the player share the death screenshot. ShowWidget loads GameCamera's screenshot into the
 * preview and confirmation textures. ShareScreenShot asks for publish permission before opening
 * the confirmation window. UploadImage encodes the texture as PNG and posts it with a message to
 * the user's photos through the Graph API. The preview container is hidden while the scoreboard is
 * active.
 */
using UnityEngine;

public class ShareScreenShotGUI : GUIWidget {
		public UIWidget container;
		public UITexture screenShotTexture;
		public UITweener tween;
		public UIPanel confirmationWindow;
		public UITexture confirmationWindowTexture;
		public UIInput textInput;
		public string shareText = "This is me playing Tilt!";
		
		protected override void ShowWidget ()
		{
				screenShotTexture.mainTexture = GameCamera.instance.DeathScreenshot;
				confirmationWindowTexture.mainTexture = GameCamera.instance.DeathScreenshot;
			
				// Each showing snaps the tween back to its start and closes the confirmation
				// window.
				tween.Sample(0, true);
				confirmationWindow.gameObject.SetActive (false);
			
				base.ShowWidget ();
		}

		public void ShareScreenShot() {
				// The confirmation opens only when permission is granted; a refusal does nothing.
				FacebookManager.instance.RequestPermission (delegate(bool hasPermissions) {
						if (hasPermissions) {
							TryShare();
						}
				}, FacebookPermission.publish_actions);
		}
		
		private void TryShare() {
				confirmationWindow.gameObject.SetActive (true);
		}
		
		public void Cancel() {
				confirmationWindow.gameObject.SetActive (false);
		}
		
		public void CancelInput() {
				textInput.isSelected = false;
		}
		
		public void UploadImage() {
				
				confirmationWindow.gameObject.SetActive (false);
			
				string message = shareText;
			
				// An empty input keeps the default shareText.
				if (textInput.value != string.Empty) {
						message = textInput.value;
				}
			
				// If reading the screenshot failed, nothing is posted and an error is shown;
				// otherwise the post runs asynchronously and OnShareComplete reports the outcome.
				if (!GameCamera.instance.readScreenshotHasFailed) {
					
					Texture2D image = screenShotTexture.mainTexture as Texture2D;
				
					WWWForm form = new WWWForm();
					form.AddBinaryData("image", image.EncodeToPNG(), "ProjectTilt-ImageShare.png", "image/png");
					form.AddField("message", message);
					
					FB.API ("me/photos", Facebook.HttpMethod.POST, OnShareComplete, form);
					confirmationWindow.gameObject.SetActive (false);
					tween.PlayReverse ();
				}
				else {
						InGameNotification.instance.NotifyError("Screenshot share failed!");
				}
		}
		
		private void OnShareComplete(FBResult result) {
				// Any non-empty Error string counts as a failed share.
				if (!string.IsNullOrEmpty(result.Error)) {
						InGameNotification.instance.NotifyError("Screenshot share failed!");
				}
				else {
						InGameNotification.instance.NotifyMessage("Screenshot successfully shared!");
				}
		}
	
		void Update() {
				container.gameObject.SetActive (!ScoreboardGUI.instance.isActive);
		}
}
