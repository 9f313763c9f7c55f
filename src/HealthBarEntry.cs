/*
 * Runs one floating health bar that follows a player's name pivot and shows that player's health
 * fraction each frame. HealthBarsGUI hands it players through UpdateTarget; null hides it and
 * stops updates. The bar shows only for living teammates of the local player other than the local
 * player, and not while the camera is at the death position.
 */
using UnityEngine;

public class HealthBarEntry : BaseBehaviour {
		public UIWidget container;
		public UIProgressBar lifeBar;

		private UIFollowTarget follow;
		private PlayerInfo currentTarget;
		
		void Awake() {
				// Added at runtime and bound to the game camera; disableIfInvisible is off so the
				// entry stays active when its target leaves the screen.
				follow = container.gameObject.AddComponent<UIFollowTarget>();
				follow.gameCamera = GameCamera.instance.camera;
				follow.disableIfInvisible = false;
		}

		public void UpdateTarget(PlayerInfo player) {

				if(player == null) {
						container.gameObject.SetActive(false);
				}

				currentTarget = player;
				
				if (currentTarget == null) {
						return;
				}
				
				// Visibility is decided only here, which works because HealthBarsGUI calls
				// UpdateTarget every frame.
				container.gameObject.SetActive(!ShouldNotShow(player));
				
				// The local player's bar follows a different pivot from the one used for other
				// players.
				if (player.gameObject.GetPhotonView().isMine) {
						follow.target = player.namePivotSelf;
				}
				else {
						follow.target = player.namePivotOthers;
				}

		}

		void Update () {
				if (currentTarget == null) {
						return;
				}
				
				lifeBar.value = currentTarget.CurrentHealthPercentage;
		}
	
		private bool ShouldNotShow(PlayerInfo pi) {
				if (ServerManager.instance.Player == null) {
						return true;
				}
				
				PlayerInfo localPlayerInfo = ServerManager.instance.Player.GetComponent<PlayerInfo>();
				
				TeamController localTeamController = localPlayerInfo.GetComponentSafe<TeamController>();
				TeamController currentTeamController = pi.GetComponentSafe<TeamController>();
				
				bool areEnemies = currentTeamController.Team != localTeamController.Team;
				
				// A local player with NoTeam sees no bars, whatever the other checks would say.
				if (localTeamController.Team == Team.NoTeam) {
						return true;
				}
				
				return pi == localPlayerInfo || areEnemies || pi.isDead || GameCamera.instance.CurrentState == GameCamera.State.OnDeathPosition;
		}
}
