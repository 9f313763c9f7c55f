/*
 * Base class for HUD widgets. Awake destroys the widget on platforms it is switched off for;
 * otherwise it registers SetupComponents for the local player and wires show and hide to camera
 * and game-end events according to widgetVisibility. AlwaysVisible subscribes to none of them.
 * Subclasses override SetupComponents to pick up player components, and ShowWidget or HideWidget
 * to add work around activating the GameObject.
 */
using UnityEngine;

public class GUIWidget : BaseBehaviour {
		public enum Visibility {
			AlwaysVisible,
			OnlyWhenAlive,
			OnlyWhenDead,
			OnlyInPostGame
		}
		
		public delegate void GUIMessage();
		
		public Visibility widgetVisibility;
		public WidgetPlatforms widgetPlatforms;
	
		/// <summary>
		/// Subclasses that declare their own Awake hide this one, so they must call base.Awake(),
		/// as KillerShowOffGUI and Killzone do.
		/// </summary>
		public void Awake() {
				if (!widgetPlatforms.ShouldAppearInCurrentPlatform()) {
						Destroy (gameObject);
						return;
				}
			
				if (InGameGUIBridge.instance != null) {
						InGameGUIBridge.instance.onReceivedLocalPlayer += SetupComponents;
				}
			
				if (widgetVisibility == Visibility.OnlyWhenAlive) {
						GameCamera.instance.onAliveCamera += ShowWidget;
						GameCamera.instance.onKillerCamera += HideWidget;
					
						ServerManager.instance.onGameEnded += HideWidget;
				}
				
				if (widgetVisibility == Visibility.OnlyWhenDead) {
						GameCamera.instance.onAliveCamera += HideWidget;
						GameCamera.instance.onKillerCamera += ShowWidget;
					
						ServerManager.instance.onGameEnded += HideWidget;
						// After game end the killer camera no longer reopens this widget, so a
						// late death can't show it over the post-game screen.
						ServerManager.instance.onGameEnded += CancelDeathCallback;
				}
				
				// Post-game widgets start hidden and appear only when the game ends.
				if (widgetVisibility == Visibility.OnlyInPostGame) {
						HideWidget();
						
						ServerManager.instance.onGameEnded += ShowWidget;
				}
		}
	
		protected virtual void SetupComponents(GameObject localPlayer) {
		}
	
		private void CancelDeathCallback() {
				GameCamera.instance.onKillerCamera -= ShowWidget;
		}
		
		protected virtual void HideWidget() {
				gameObject.SetActive(false);
		}
		
		protected virtual void ShowWidget() {
				gameObject.SetActive(true);
		}
}
