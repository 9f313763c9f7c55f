/*
 * Runs the dialog that lets the local player switch between the two teams of a team deathmatch.
 * Start keeps the label's designer text as a format string, hooks player-count changes and game
 * end, and hides the dialog. SetupComponents later supplies the local TeamController. Show turns
 * the OK button on only when the game mode lets the player leave the current team, then fills the
 * label and badges for the opposite team. ClickOK swaps the team, kills a living player on every
 * client, tells the other players and closes.
 */
using UnityEngine;

public class ChangeTeamWidget : GUIWidget {
		public Transform teamBadgesTransform;
		public UILabel label;
		public UIButton okButton;
		
		private TeamController localTeamController;
		/// <summary>
		/// Captured from the label in Start; Show puts the other team's name into its {0}.
		/// </summary>
		private string labelFormat;

		public string notifyFormat = "{0} is now on {1}";
		public string crowdedFormat = "{0}\nis too crowded! Sorry :(";

		public static ChangeTeamWidget instance = null;

		// Use this for initialization
		void Start () {
				instance = this;
				
				labelFormat = label.text;
			
				ServerManager.instance.onPlayerCountChange += CheckTeamsBalancing;
				ServerManager.instance.onGameEnded += HideWidget;
				
				HideWidget();
		}

		/// <summary>
		/// Runs on every player-count change as well as from Show, so the OK button follows team
		/// sizes while the dialog is open; it does nothing before SetupComponents has run.
		/// </summary>
		void CheckTeamsBalancing() {
				if (localTeamController != null) {
						TeamDeathmatch gameMode = ServerManager.instance.gameMode as TeamDeathmatch;
						bool canChange = gameMode.CanChangeTeam (localTeamController.Team);
					
						okButton.isEnabled = canChange;
				}
		}

		protected override void SetupComponents (GameObject localPlayer)
		{
				localTeamController = localPlayer.GetComponentSafe<TeamController>();
		}
		
		public void Show() {
				
				ShowWidget();
				CheckTeamsBalancing();
				
				// Stays NotAssigned for any team other than TeamA or TeamB, so the label and
				// badges then use NotAssigned's name.
				Team other = Team.NotAssigned;
				
				switch (localTeamController.Team) {
				case Team.TeamA:
						other = Team.TeamB;
						break;
					
				case Team.TeamB:
						other = Team.TeamA;
						break;
				}
				
				// Relies on CheckTeamsBalancing having just set isEnabled, so the crowded text
				// appears exactly when switching is refused.
				if (okButton.isEnabled) {
						label.text = string.Format (labelFormat, TeamController.GetTeamName (other));
				} else {
						label.text = string.Format (crowdedFormat, TeamController.GetTeamName (other));
				}
				
				// Only the child badge whose GameObject name equals the other team's enum name,
				// such as "TeamB", stays active.
				foreach (Transform t in teamBadgesTransform) {
						bool shouldEnable = t.name == other.ToString ();
						
						t.gameObject.SetActive (shouldEnable);
				}
		}
	
		public void ClickOK() {
				switch (localTeamController.Team) {
				case Team.TeamA:
						localTeamController.Team = Team.TeamB;
						break;
					
				case Team.TeamB:
						localTeamController.Team = Team.TeamA;
						break;
						
				// A player on neither team can't switch: nothing is sent and the dialog stays
				// open.
				default:
						return;
				}
				
				if (!localTeamController.GetComponentSafe<PlayerInfo>().IsDead) {
						// Force the player to die to avoid "visual cheating"
						PhotonView view = localTeamController.photonView;
						// The SetDead call goes to every client, this one included.
						view.RPC ("SetDead", PhotonTargets.All, true, view.viewID, string.Empty, 0);
				}
				
				// Runs after the swap, so the notice names the new team.
				NotifyOtherPlayers ();
				
				HideWidget();
		}
	
		private void NotifyOtherPlayers() {
				string playerName = localTeamController.GetComponentSafe<PlayerInfo> ().playerName;
				string newTeamName = TeamController.GetTeamName (localTeamController.Team);
				string message = string.Format (notifyFormat, playerName, newTeamName);
				
				InGameNotification.instance.NotifyMessage (PhotonTargets.Others, message);
		}
		
		public void ClickCancel() {
				HideWidget();
		}
}
