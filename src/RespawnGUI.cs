/*
 * Sets the local player's respawn text each frame: a countdown while dead and unable to respawn, a
 * click prompt once respawning is allowed, and empty while alive.
 */
using UnityEngine;

public class RespawnGUI : GUIWidget {
		private PlayerInfo playerInfo;
		public UILabel respawnLabel;

		protected override void SetupComponents (GameObject localPlayer)
		{
				playerInfo = localPlayer.GetComponentSafe<PlayerInfo> ();
		}

		void Update() {
				if (playerInfo == null) {
						return;
				}

				if (playerInfo.IsDead) {
						if (playerInfo.canRespawn) {
								respawnLabel.text = "CLICK TO RESPAWN!";
						}
						else {
								// For example, 3 seconds left shows "3 SECONDS TO RESPAWN".
								respawnLabel.text = string.Format ("{0} SECONDS TO RESPAWN", playerInfo.secondsToRespawn);
						}
				}
				else {
						respawnLabel.text = string.Empty;
				}
		}


}
