/*
 * Tracks one opponent as a rival once rivalCount reaches rivalAmmount. Becoming a rival plays an
 * effect, queues an announcement, and sends SetDominating from the local player's Rival to this
 * object's owner, so the other side announces the domination. Dropping below the threshold, after
 * ResetRival, announces the revenge kill, messages the local player and clears the domination
 * flag.
 */
using UnityEngine;

public class Rival : BaseBehaviour {

	public ParticleSystem rivalFx;

	public int rivalAmmount = 3;
	private int rivalCount;
	
	private bool isRival;
	public bool IsRival {
		get {
			return isRival;
		}
		set {
			// The setters fire their effects only on a change, so Update setting the same value
			// every frame does not repeat announcements.
			if (value != isRival) {
				if (value) {
					// Start rival "mode"
					RivalOn();
				} else {
					// End rival "mode"
					RivalOff();
				}
				isRival = value;
			}
		}
	}

	private bool isDominated;
	public bool IsDominated {
		get {
			return isDominated;
		}
		set {
			if (value != isDominated) {
				if (value) {
					// Start dominating "mode"
					DominatingOn();
				} else {
					// End dominating "mode"
					DominatingOff();
				}
				isDominated = value;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// With rivalAmmount 3, the third IncreaseRival makes this a rival and ResetRival ends it
		// on the next frame.
		if (rivalCount >= rivalAmmount) {
			IsRival = true;
		} else {
			IsRival = false;
		}
	}

	public void IncreaseRival() {
		rivalCount++;
	}

	public void ResetRival() {
		rivalCount = 0;
	}

	void RivalOn() {
		rivalFx.Simulate(0.0f);
		rivalFx.Play();
		Announcer.instance.AddEventOnQueue(GetPlayerName() + " is now your rival!", "RivalOn");
		SendDominatingRPC(true);
	}

	void RivalOff() {
		rivalFx.Stop();
		Announcer.instance.AddEventOnQueue("You killed your rival " + GetPlayerName() + "!", "RivalOff");
		SendMessageToLocalPlayer("OnRivalKilled");
		SendDominatingRPC(false);
	}

	void SendDominatingRPC(bool state) {
		// Finds the object owned by this client among all networked players and sends the RPC
		// through that object's Rival component.
		GameObject[] players = GameObject.FindGameObjectsWithTag("NetworkedPlayer");
		foreach (GameObject player in players) {
			if (player.GetPhotonView().isMine) {
				// The RPC goes only to the owner of this rival object.
				player.GetComponentSafe<Rival>().photonView.RPC("SetDominating", photonView.owner, state);
			}
		}
	}

	void SendMessageToLocalPlayer(string message) {

		GameObject[] players = GameObject.FindGameObjectsWithTag("NetworkedPlayer");
		foreach (GameObject player in players) {
			if (player.GetPhotonView().isMine) {
				player.SendMessage(message);
			}
		}
	}

	void DominatingOn() {
		Announcer.instance.AddEventOnQueue("You are dominating " + GetPlayerName() + "!", "DominatingOn");
		SendMessageToLocalPlayer("OnEnemyDominated");
	}

	void DominatingOff() {
		Announcer.instance.AddEventOnQueue(GetPlayerName() + " got his revenge on you!", "DominatingOff");
	}

	string GetPlayerName() {
		// The name is wrapped in bracketed hex colour codes, red then white, for the announcer
		// text.
		return "[ff0000]" + this.GetComponentSafe<PlayerInfo>().playerName + "[ffffff]";
	}

	[RPC]
	void SetDominating(bool state) {
		IsDominated = state;
	}

	void Death() {
		rivalFx.Stop();
	}

	/// <summary>
	/// Death stops the effect, so it is replayed here if the rivalry still holds.
	/// </summary>
	void Respawn() {
		if (isRival) {
			rivalFx.Simulate(0.0f);
			rivalFx.Play();
		}
	}

}
