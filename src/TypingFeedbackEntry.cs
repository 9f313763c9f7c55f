/*
 * Shows a typing indicator over one player while that player is typing. TypingFeedbackGUI calls
 * UpdateTarget every frame with a player or null. The entry follows the player's typing pivot and
 * shows its container only when the player is typing and passes the same visibility rules used for
 * name tags.
 */
using UnityEngine;

/// <summary>
/// This class instantiates gameObjects over players show other players when someone is typing.
/// </summary>
public class TypingFeedbackEntry : BaseBehaviour {

    public UIWidget container;
    UIFollowTarget follow;

    void Awake() {
        follow = container.gameObject.AddComponent<UIFollowTarget>();

        // when we create this at runtime this shit has null camera, and if I call LateUpdate manually it becomes a memory leak.
        follow.gameCamera = GameCamera.instance.camera;
        follow.disableIfInvisible = false;
    }

    public void UpdateTarget(PlayerInfo player) {
        if (player == null) {
            // Unused entries follow their parent and stay hidden.
            follow.target = transform.parent;
            container.gameObject.SetActive(false);
        } else {
            if (ShouldNotShow(player) || !player.isTyping) {
                container.gameObject.SetActive(false);
            } else {
                container.gameObject.SetActive(true);
            }
            // The pivot is assigned even while hidden, so the indicator is already in place when
            // typing starts.
            follow.target = player.typingFeedbackPivot;
        }
    }

    // displays whether the player is stored (it uses too much space and too easy to identify who's behind wall)
    bool ShouldNotShow(PlayerInfo pi) {
        // With no local player, indicators are always hidden.
        if (ServerManager.instance.Player == null) {
            return true;
        }
        
        PlayerInfo localPlayerInfo = ServerManager.instance.Player.GetComponent<PlayerInfo>();

		TeamController localTeamController  = localPlayerInfo.GetComponentSafe<TeamController>();
		TeamController playerTeamController = pi.GetComponentSafe<TeamController>();

        ITM_Invisibility invisibility = pi.GetComponentInChildrenSafe<ITM_Invisibility>(false);

		bool otherHasDifferentTeam = (playerTeamController.Team != localTeamController.Team);

		// Outside teams, indicators are hidden for the local player and for dead, invisible or
		// tunneled players. In team modes, teammates stay visible unless they are dead.
		if (localTeamController.Team == Team.NoTeam) {
            return pi.photonView.isMine || pi.isDead || invisibility.activated || (localPlayerInfo != null && pi.isInTunnel && !localPlayerInfo.isInTunnel); //combat color
        }
        else {
			return ((pi.isDead || (invisibility.activated && otherHasDifferentTeam)) ||// combat color
					((localPlayerInfo != null && pi.isInTunnel && !localPlayerInfo.isInTunnel) && otherHasDifferentTeam)); // spectator color
        }
    }
}
