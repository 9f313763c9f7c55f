/*
 * Keeps the play button enabled only while Photon is connected, set by connection events and
 * checked again every frame.
 */
using UnityEngine;

public class LobbyPlayButton : BaseBehaviour
{
	private UIButton button;

	
	private void Start ()
	{
		button = this.GetComponentSafe<UIButton> ();

		PhotonController.instance.onConnectedToPhoton += OnConnect;
		PhotonController.instance.onDisconnectedFromPhoton += OnDisconnect;
	}

	private void Update ()
	{
		button.isEnabled = PhotonNetwork.connected;
	}


	private void OnConnect ()
	{
		button.isEnabled = true;
	}

	private void OnDisconnect ()
	{
		button.isEnabled = false;
	}
}
