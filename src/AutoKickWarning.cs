/*
 * Reads why the player was last disconnected and opens the matching lobby alert one second after
 * Start. The speed hack case also reports the user as suspicious, and any other reason does
 * nothing.
 */
using UnityEngine;

public class AutoKickWarning : BaseBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		if(LevelManager.instance.disconnectReason == "AutoKick")
			Invoke("AlertAutoKick",1f);
		else if(LevelManager.instance.disconnectReason == "SpeedHackKick")
			Invoke("AlertSpeedHack",1f);
		else if(LevelManager.instance.disconnectReason == "RoomKill")
			Invoke("AlertRoomKill", 1f);
	}
	
	void AlertRoomKill()
	{
	}
	
	void AlertAutoKick()
	{
		LobbyAlertWindow.instance.OpenPingTooHighAlert();
	}
	
	void AlertSpeedHack()
	{
		LobbyAlertWindow.instance.OpenSpeedHackAlert();
		ApplicationModel.AddSuspiciousPlayer.Call(Singleton<UserManager>.instance.user.id, "Speedhack");
	}
}
