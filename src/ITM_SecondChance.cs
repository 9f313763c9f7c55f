/*
 * Active item whose Act teleports the owner far from its current position after a charging delay.
 * Only the owner requests a spawn point, pushes the new position to the others, then heals and
 * moves itself. Other clients only play the effects and sounds for the same delay.
 */
using UnityEngine;
using System.Collections;

public class ITM_SecondChance : ITM_ActiveItem {
	public ParticleSystem spiralEffect, boomEffect;
	public float teleportDelay = 2f;

	public float minTeleportDistance = 200;
	
	public float lagCompensation = 0.05f;

	private InstantiatePlayer instantiatePlayer;

	void Start() {
		instantiatePlayer = GameObject.FindGameObjectWithTag("Spawn").GetComponentSafe<InstantiatePlayer>();
	}

	public override void Act ()
	{
		base.Act ();

		StartCoroutine("TeleportCoroutine");
	}

	IEnumerator TeleportCoroutine () {
		if (photonView.isMine) {
			instantiatePlayer.RequestSpawnPointAwayFromPosition(rootGameObject.rigidbody.position, minTeleportDistance);

			// Polls each frame until the spawner reports a point.
			while(!instantiatePlayer.hasSpawnPoint) {
				yield return new WaitForEndOfFrame();
			}

			Vector3 placeToGo = instantiatePlayer.choosenSpawnPoint;

			spiralEffect.Play();
			boomEffect.Play();
			
			AudioController.Play("SecondChance_Charging", transform);


			NetworkMovementPrediction prediction = rootGameObject.GetComponentSafe<NetworkMovementPrediction>();
			PlayerActions playerActions = rootGameObject.GetComponentSafe<PlayerActions>();

			// The wait is shortened by ping plus lagCompensation, for example 2 − 0.1 − 0.05 =
			// 1.85 s at 100 ms ping, clamped to 0..teleportDelay. The rest is waited after the
			// RPC.
			yield return new WaitForSeconds(Mathf.Clamp( teleportDelay - (PhotonNetwork.GetPing()/1000f) - lagCompensation, 0f, teleportDelay) );

			// Stops sending movement updates during the move; Death turns them back on if the
			// coroutine is stopped.
			prediction.SetSyncMovement(false);

			AudioController.Play("SecondChance_Teleport", transform);
			rootGameObject.GetPhotonView().RPC( "MoveToPosition", PhotonTargets.Others, Compressor.CompressPosition(placeToGo) );
			yield return new WaitForSeconds( (PhotonNetwork.GetPing()/1000f) + lagCompensation );
			playerActions.IncreaseHealth(100);
			playerActions.MoveToPosition(Compressor.CompressPosition(placeToGo));
			
			prediction.SetSyncMovement(true);
		}
		else {
			spiralEffect.Play();
			boomEffect.Play();
			
			AudioController.Play("SecondChance_Charging", transform);        
			yield return new WaitForSeconds(teleportDelay);
			AudioController.Play("SecondChance_Teleport", transform);
		}
	}

	void Death() {
		StopCoroutine("TeleportCoroutine");
		rootGameObject.GetComponentSafe<NetworkMovementPrediction>().SetSyncMovement(true);
		spiralEffect.Stop();
	}
}
