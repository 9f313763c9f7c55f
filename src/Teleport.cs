/*
 * Networked teleporter. A local player who stays on an active entry point longer than
 * timeToTeleport is moved to a random active spot from teleportSpot. The source and the chosen
 * destination are then deactivated on all clients through ReactivateRPC. The master client
 * reactivates each one after cooldownTime through Activate, and IsActive is also synchronised in
 * OnPhotonSerializeView.
 */
using UnityEngine;
using System.Collections.Generic;

public class Teleport : BaseBehaviour {

	public Teleport[] teleportSpot;
	public float timeToTeleport;
	public float cooldownTime;
	public bool entryPoint;
	private float teleportTimer = 0;
	private float reactivateTimer = 0;

	public float yOffset = -2;

	private bool isActive = true;

	public bool IsActive
	{
		get
		{
			return isActive;
		}
		set
		{
			isActive = value;
		}
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.tag != "Player")
			return;
		if (!entryPoint)
			return;
		if (!IsActive)
			return;

		PhotonView pv = other.transform.root.gameObject.GetPhotonView();
		if (pv != null && pv.isMine)
		{
			// Restarts the dwell timer on each entry, so time from an earlier visit does not
			// count.
			teleportTimer = 0;
		}
	}
	void OnTriggerStay(Collider other)
	{
		if (other.tag != "Player")
			return;
		if (!entryPoint)
			return;
		if (!IsActive)
			return;

		PhotonView pv = other.transform.root.gameObject.GetPhotonView();
		if (pv != null && pv.isMine && IsActive)
		{
			// Sent every frame while the player waits, for effects; no receiver is required.
			SendMessage("TeleportEmitter", SendMessageOptions.DontRequireReceiver);
			teleportTimer += Time.deltaTime;
			if (teleportTimer > timeToTeleport)
			{
				DoTeleport(other.transform.root);
			}
		}
	}

	private void DoTeleport(Transform player)
	{
		List<Teleport> availableSpots = new List<Teleport>();
		foreach(Teleport t in teleportSpot)
		{
			if (t.IsActive)
				availableSpots.Add(t);
		}
		if (availableSpots.Count == 0)
			return;
		// Integer Random.Range excludes the maximum, so with 3 active spots the index is 0, 1 or
		// 2.
		int spot = Random.Range(0,availableSpots.Count);
		Teleport teleport = availableSpots[spot];

		player.gameObject.GetPhotonView().RPC("MoveToPosition", PhotonTargets.All, Compressor.CompressPosition (teleport.transform.position + Vector3.up*yOffset));
		// Moves the local copy at once as well as by RPC, and zeroes velocity so the player keeps
		// no momentum on arrival.
		player.transform.position = teleport.transform.position + Vector3.up*yOffset;
		player.rigidbody.velocity = Vector3.zero;
		photonView.RPC("ReactivateRPC", PhotonTargets.All);
		teleport.gameObject.GetPhotonView().RPC("ReactivateRPC", PhotonTargets.All);
	}

	private void FixedUpdate()
	{
		if (!IsActive)
		{
			// Counts down on every client, but only the master client sends Activate, so its timer
			// decides reactivation. It keeps sending each fixed step until IsActive turns true.
			reactivateTimer -= Time.deltaTime;
			if (reactivateTimer <= 0)
			{
				if (PhotonNetwork.isMasterClient)
					photonView.RPC("Activate", PhotonTargets.All);
			}
		}
	}

	[RPC]
	void ReactivateRPC()
	{
		IsActive = false;
		reactivateTimer = cooldownTime;
		SendMessage("OnTeleport", entryPoint);
	}

	[RPC]
	void Activate()
	{
		IsActive = true;
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		
		bool active = false;
		if( stream.isWriting )
		{
			active = IsActive;
			stream.Serialize( ref active );
			
		}else{
			stream.Serialize( ref active );
			IsActive = active;
		}
	}
}
