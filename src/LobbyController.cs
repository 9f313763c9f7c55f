/*
 * Lobby entry point. On start it shows the cursor and connects to Photon; it also handles create
 * and quickplay. Both actions first check for a duplicate login and then for a live Photon
 * connection, opening an alert and stopping at the first failure. Only then do they start the game
 * and show the connecting window.
 */
using UnityEngine;

public class LobbyController : BaseBehaviour {

	void Start()
	{
		Screen.showCursor = true;

		PhotonController.instance.Connect(true);
	}

	void Update()
	{
		// F11 runs the same path as Create.
		if (Input.GetKeyDown (KeyCode.F11)) {
			Create ();
		}
	}

	public void Fullscreen() {
		ToggleFullScreen.instance.ToggleScreenMode();
	}

	public void Create() {
		if (!PhotonController.instance.CheckIfCanConnect()) {
			NotifyDuplicated();
			return;
		}

		if (!this.CheckConnectivity ())
			return;

		PhotonController.instance.CreateGame ();
		LobbyConnectingWindow.instance.OpenAtManagerLevel();
	}

	public void Quickplay() {
		if (!PhotonController.instance.CheckIfCanConnect()) {
			NotifyDuplicated();
			return;
		}

		if (!this.CheckConnectivity ())
			return;

		GA.API.Design.NewEvent ("Metrics:Retention:UserPlayedAGame:Quickplay");

		PhotonController.instance.JoinOrCreateGame ();
		LobbyConnectingWindow.instance.OpenAtManagerLevel();
	}

	private void NotifyDuplicated() {
		LobbyAlertWindow.instance.OpenDuplicatedLoginAlert();
	}

	private bool CheckConnectivity ()
	{
		if (!PhotonNetwork.connected) {
			LobbyAlertWindow.instance.OpenNoConnectivityAlert ();
			return false;
		}
		return true;
	}
}
