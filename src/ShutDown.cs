using UnityEngine;

/// <summary>
/// Announces a shutdown to all clients with shutDownSound.
/// </summary>
public class ShutDown : BaseBehaviour {

	public string shutDownSound;
	public string[] shutDownFormats;

	public int shutDownAmmount = 1;
	
	void OnEnemyShutdown(PlayerInfo playerInfo) {
		ShutDownAnnouncer(this.GetComponentSafe<PlayerInfo>().playerName, playerInfo.playerName);
	}

	public void ShutDownAnnouncer(string player1, string player2) {
		// Picks a random format string; {0} is this player's name and {1} is the other player's
		// name.
		Announcer.instance.AddEvent(string.Format(shutDownFormats[Random.Range(0, shutDownFormats.Length)], player1, player2), shutDownSound, PhotonTargets.All);
	}
}
