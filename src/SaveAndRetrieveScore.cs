/*
 * The owning player's kills, deaths and damage dealt are stored in the Photon room's custom
 * properties, under keys made from "[Score]", the player name and a suffix. Scores are saved on an
 * enemy kill and on death, and restored on spawn while the game is playing. This lets a player
 * with the same name pick up earlier counts. Only the owning client acts, and offline mode skips
 * both saving and restoring.
 */
using UnityEngine;
using System.Collections;

public class SaveAndRetrieveScore : BaseBehaviour 
{
	PlayerInfo playerInfo;

	private void Awake()
	{
		playerInfo = this.GetComponentSafe<PlayerInfo>();
	}

	private void OnSpawn()
	{
		RetrieveKD();
	}

	private void RetrieveKD()
	{
		if (photonView.isMine)
		{
			if(Singleton<ServerManager>.instance.CurrentGameState == ServerManager.GameState.playing)
			{
				//retrieve saved properties from server room
				if(!PhotonNetwork.offlineMode)
				{
					// Only the Kill key is checked. The other two reads rely on SaveKD always
					// writing all three keys in one call.
					if(PhotonNetwork.room.customProperties.ContainsKey("[Score]" + playerInfo.playerName + "Kill"))
					{
						playerInfo.CurrentKills = (int)PhotonNetwork.room.customProperties["[Score]" + playerInfo.playerName + "Kill"];
						playerInfo.CurrentDeaths = (int)PhotonNetwork.room.customProperties["[Score]" + playerInfo.playerName + "Death"];
						playerInfo.CurrentDamageDealt = (int)PhotonNetwork.room.customProperties["[Score]" + playerInfo.playerName + "DamageDealt"];
					}
				}
			}
		}
	}

	private void SaveKD()
	{
		if (photonView.isMine)
		{
			//save properties on server room
			if(!PhotonNetwork.offlineMode)
			{
				ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
				properties["[Score]" + playerInfo.playerName + "Kill"] = playerInfo.CurrentKills;
				properties["[Score]" + playerInfo.playerName + "Death"] = playerInfo.CurrentDeaths;
				properties["[Score]" + playerInfo.playerName + "DamageDealt"] = playerInfo.CurrentDamageDealt;
				PhotonNetwork.room.SetCustomProperties(properties);
			}
		}
		
	}

	private void OnEnemyKill()
	{
		SaveKD();
	}

	private void Death()
	{
		SaveKD();
	}
}
