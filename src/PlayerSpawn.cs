using UnityEngine;

public class PlayerSpawn : BaseBehaviour {

	/// <summary>
	/// Runs on every client when a player is instantiated: the owner gets input, camera, audio and
	/// GUI, and remote copies are driven by PlayerSync only.
	/// </summary>
	void OnPhotonInstantiate(PhotonMessageInfo msg) {

		GameObject me = gameObject;

		if( photonView.isMine ) {
			RigidbodyMovement rigidbodyMovement = me.GetComponentSafe<RigidbodyMovement>();
			rigidbodyMovement.enabled = true;

			Jump jump = me.GetComponentSafe<Jump>();
			jump.enabled = true;

			Aim aim = me.GetComponentSafe<Aim>();
			aim.enabled = true;

			//He already has a basic weapon.
			me.transform.Find("PlayerBody/Weapons/#BasicWeapon").gameObject.GetComponentSafe<GenericWeapon>().enabled = true;

			me.GetComponentSafe<Jetpack>().enabled = true;
			me.transform.Find("PlayerBody/Weapons").gameObject.GetComponentSafe<WeaponChooser>().SelectWeapon(0);

			// Only one AudioListener may be active, so only the local player's is enabled.
			AudioListener audioListener = me.GetComponentInChildrenSafe<AudioListener>(); //enable only for local player
			audioListener.enabled = true;
			
			// Set up the camera to follow the player
			GameCamera.instance.setup(me);
			
			// Setup the InGame GUI
			InGameGUIBridge.instance.setup(me);
			
			// Setup the player on the server manager
			Singleton<ServerManager>.instance.SetLocalPlayer(me);
			
			// Disabling sync, so the aiming condition executes properly
			PlayerSync playerSync = me.GetComponentSafe<PlayerSync>();
			// Sync would otherwise overwrite the aim the local player computes itself.
			playerSync.enabled = false;

			// Announce Local spawn
			BroadcastMessage("OnSpawn");
		} else {
			me.name = me.name + "Remote";
			
			// Enable player sync
			PlayerSync playerSync = me.GetComponentSafe<PlayerSync>();
			playerSync.enabled = true;

			// Disable rigid body movement
			RigidbodyMovement rigidbodyMovement = me.GetComponentSafe<RigidbodyMovement>();
			rigidbodyMovement.enabled = false;

			// Disable jump
			Jump jump = me.GetComponentSafe<Jump>();
			jump.enabled = false;

			// Disable jetpack
			Jetpack jetpack = me.GetComponentSafe<Jetpack>();
			jetpack.enabled = false;

			AudioListener audioListener = me.GetComponentInChildrenSafe<AudioListener>();
			audioListener.enabled = false;

			// disable aim
			Aim aim = me.GetComponentSafe<Aim>();
			aim.enabled = false;
		}
		
		// Verifica se a partida ja acabou
		if (Singleton<ServerManager>.instance.CurrentGameState == ServerManager.GameState.finish) {
			// Se acabou, entao desativa o player
			PlayerInfo playerInfo = this.GetComponentSafe<PlayerInfo>();
			playerInfo.IsDead = true;
			SendMessage("Death");
			SendMessage("StopRespawnCoroutine");
			playerInfo.canRespawn = false;
		}
	}
}
