/*
 * Keeps one name tag positioned over a player and decides whether to show it. PlayerNamesGUI calls
 * UpdateTarget every frame with a player or null. The entry then hides or shows its container,
 * colors the name with the team color, sets a team badge and makes the container follow the
 * player's name pivot. Visibility depends on the local player's team and on whether the target is
 * dead, invisible, in a tunnel or the local player.
 */
using UnityEngine;

/// <summary>
/// This class shows the name of the player over its head.
/// </summary>
public class PlayerNameEntry : BaseBehaviour {

    public UIWidget container;
    public UILabel label;
    public UISprite enemyIcon;
    
    UIFollowTarget follow;

    public TeamInformation teamAInfo;
    public TeamInformation teamBInfo;

    void Awake() {
        // The UIFollowTarget is added in Awake so it exists before the first UpdateTarget call.
        follow = container.gameObject.AddComponent<UIFollowTarget>();

        // when we create this at runtime this shit has null camera, and if I call LateUpdate manually it becomes a memory leak.
        follow.gameCamera = GameCamera.instance.camera;
        // Keeping the follower enabled leaves the container's visibility to UpdateTarget alone.
        follow.disableIfInvisible = false;
    }

    public void UpdateTarget(PlayerInfo player) {
        if (player == null) {
            label.text = string.Empty;
            enemyIcon.gameObject.SetActive(false);
            // With no player, the follower is parked on this entry's parent and the tag is hidden,
            // so an unused entry tracks nothing.
            follow.target = transform.parent;
            container.gameObject.SetActive(false);
            return;
        }
        else if(ShouldNotShow(player)) {
            container.gameObject.SetActive(false);
        }
        else {
            container.gameObject.SetActive(true);
            label.text = GetEncodedPlayerName(player);
        }

        // The badge and the follow target are updated even when the tag is hidden, so they are
        // current when it reappears.
        SetIcon(player);

        // The local player's own tag uses a different pivot from the tags of other players.
        if (player.gameObject.GetPhotonView().isMine) {
			follow.target = player.namePivotSelf;
		}
        else {
			follow.target = player.namePivotOthers;
		}
    }

    private void SetIcon(PlayerInfo player) {
        // Without a local player the badge is left as it was.
        if (ServerManager.instance.Player == null) {
            return;
        }

        var localPlayerTeam = ServerManager.instance.Player.GetComponentSafe<TeamController>();

        var playerTeam = player.GetComponentSafe<TeamController>();

        // NoTeam players get no badge; team players get the badge sprite of their team.
        if (playerTeam.Team == Team.NoTeam)  {
            enemyIcon.gameObject.SetActive(false);
        }
        else {
            enemyIcon.gameObject.SetActive(true);

            enemyIcon.spriteName = GetTeamBadge(playerTeam.Team);
        }
    }

    private string GetTeamBadge(Team team)
    {
        switch (team) {
            case Team.TeamA:
                return teamAInfo.badge;
            case Team.TeamB:
                return teamBInfo.badge;
            default:
                return string.Empty;
        }
    }

    // Tags the player's name with a respective color.
    string GetEncodedPlayerName(PlayerInfo player) {
		TeamController cTeamInfo = InGameGUIBridge.instance.player.GetComponentSafe<TeamController>();
        TeamController pTeamInfo = player.GetComponentSafe<TeamController>();

        // NoTeam names stay uncolored; TeamA uses teamAInfo, and every other team uses teamBInfo.
        if (pTeamInfo.Team == Team.NoTeam)
		{
            return player.playerName;
		}
		else if (pTeamInfo.Team == Team.TeamA)
		{

            return ChangeNameColor(player.playerName, teamAInfo.color);
		}
		else
		{
            return ChangeNameColor(player.playerName, teamBInfo.color);
		}
    }

    string ChangeNameColor(string name, Color color) {
        // Stripping NGUI symbols first stops markup in the player's name from changing the team
        // color tag placed in front of it.
        string toStripSymbols = NGUIText.StripSymbols(name);

        return TaggedEncodedColor(color) + toStripSymbols;
    }

    string TaggedEncodedColor(Color c) {
        return "[" + NGUIText.EncodeColor(c) + "]";
    }

    // displays whether the player is stored (it uses too much space and too easy to identify who's behind wall)
    bool ShouldNotShow(PlayerInfo pi) {
        // Without a local player every tag is hidden.
        if (ServerManager.instance.Player == null) {
            return true;
        }
        
        PlayerInfo localPlayerInfo = ServerManager.instance.Player.GetComponent<PlayerInfo>();

		TeamController localTeamController  = localPlayerInfo.GetComponentSafe<TeamController>();
		TeamController playerTeamController = pi.GetComponentSafe<TeamController>();

        ITM_Invisibility invisibility = pi.GetComponentInChildrenSafe<ITM_Invisibility>(false);

		bool otherHasDifferentTeam = (playerTeamController.Team != localTeamController.Team);

		// With no team, the tag is hidden for the local player and for players who are dead,
		// invisible, or in a tunnel while the local player is outside it. With teams, dead players
		// are hidden, but invisibility and tunnels hide only players of another team, so teammates
		// stay visible.
		if (localTeamController.Team == Team.NoTeam) {
            return pi.photonView.isMine || pi.isDead || invisibility.activated || (localPlayerInfo != null && pi.isInTunnel && !localPlayerInfo.isInTunnel); //combat color
        }
        else {
			return ((pi.isDead || (invisibility.activated && otherHasDifferentTeam)) ||// combat color
					((localPlayerInfo != null && pi.isInTunnel && !localPlayerInfo.isInTunnel) && otherHasDifferentTeam)); // spectator color
        }
    }
}
