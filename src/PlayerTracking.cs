/*
 * Radar entry for a player. It registers on wake, caches the local player's info and team once
 * that player exists, and keeps isEnemy in step with team changes. Enemies show on the radar only
 * while alive, not invisible, and shooting or jetpacking. Teammates show only while off screen.
 */
using UnityEngine;
using System.Linq;

public class PlayerTracking : Trackable
{
	public Renderer playerRenderer;
	PlayerInfo playerInfo;
	TeamController teamController;
	ITM_Invisibility invisibility;
	
	PlayerInfo localPlayer;
	TeamController localTeamController;
	
	void Awake ()
	{
		// The local player may not exist yet; in that case the cache is filled when the spawn
		// event fires.
		if(ServerManager.instance.Player == null)
		{
			ServerManager.instance.onLocalPlayerSpawn += OnLocalPlayerSpawn;
		}
		else
		{
			OnLocalPlayerSpawn();
		}
		
		Trackable.AddTrackable (this);
	}
	
	void Start() 
	{
		playerInfo = this.GetComponentSafe<PlayerInfo>();
		teamController = this.GetComponentSafe<TeamController>();
		invisibility = this.GetComponentInChildrenSafe<ITM_Invisibility>(false);

		teamController.onTeamChange += OnTeamChange;
		OnTeamChange(teamController.Team);
	}

	void OnTeamChange (Team myTeam) 
	{
		if(this.gameObject.GetPhotonView().isMine)
		{
			// When the local player's team changes, every player's enemy flag is recomputed,
			// because all of them compare against the local team.
			PlayerTracking[] players = ServerManager.instance.Players.Select(p=>p.GetComponentSafe<PlayerTracking>()).ToArray();
			foreach(PlayerTracking player in players)
			{
				player.isEnemy = TeamController.AreEnemies(player.teamController.Team, localTeamController.Team);
			}
		}
		else if(localTeamController != null)
		{
			isEnemy = TeamController.AreEnemies(myTeam, localTeamController.Team);
		}
		else
		{
			// Until the local team is known, other players count as enemies.
			isEnemy = true;
		}
	}
	
	void OnLocalPlayerSpawn ()
	{
		localPlayer = ServerManager.instance.Player.GetComponentSafe<PlayerInfo>();
		localTeamController = ServerManager.instance.Player.GetComponentSafe<TeamController>();
	}

	public override bool AppearsOnRadar()
	{
		if(playerInfo == null) return false;

		if(isEnemy) { return (!localPlayer.isDead && !playerInfo.IsDead && !invisibility.activated && (playerInfo.isShooting || playerInfo.isJetpackOn)); }
		else 
		{
			return (!playerRenderer.isVisible && !playerInfo.IsDead); 
		}
	}
	
	public override Vector3 Direction ()
	{
		return (transform.position - localPlayer.transform.position).normalized;
	}
	
	public override float Distance ()
	{
		return Vector3.Distance(transform.position, localPlayer.transform.position);
	}
}
