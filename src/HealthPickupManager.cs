/*
 * A health pickup. When the owning player touches it with health below 100, the player is healed
 * and every client is told to hide it for respawnTime seconds. The master client then tells
 * everyone to show it again, and the active flag is also synced through the Photon view.
 */
using UnityEngine;

public class HealthPickupManager : BaseBehaviour {
	
	public GameObject pickupBody;
	public float respawnTime = 20;
	public int health = 50;
	private float timer = 0.0f;
	public bool isActive = true;
	
	public bool IsActive {
		get {
			return isActive;
		}
		
		set {
			// The setter only acts on a change, so repeated RPCs or sync updates do not toggle the
			// renderer and collider again.
			if (value != isActive) {
				if (value) {
					ActivateObject();
				}
				else {
					DisableObject();
				}
				
				isActive = value;
			}
		}
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player"
			&& other.name == "PlayerBody"
			&& other.transform.root.GetComponent<PlayerInfo>().CurrentHealth < 100
			&& other.transform.root.gameObject.GetPhotonView().isMine) {
			other.transform.root.GetComponent<PlayerActions>().IncreaseHealth(health);
			// This goes to all clients, so each one hides the pickup and starts the same
			// countdown.
			photonView.RPC("ReactivateRPC", PhotonTargets.All, respawnTime);
			
			AudioController.Play("HealthPickup", transform);
		}
	}

	void Update () {
		if (!IsActive) {
			timer -= Time.deltaTime;
			// Only the master client sends Activate. Other clients just count down and wait for
			// the RPC.
			if (timer <= 0 && PhotonNetwork.isMasterClient) {
				photonView.RPC("Activate", PhotonTargets.All);
			}			
		}
	}

	[RPC]
	void ReactivateRPC (float respawnTime) {
		IsActive = false;
		timer = respawnTime;
	}
	
	[RPC]
	void Activate () {
		IsActive = true;
	}
	
	void DisableObject() {
		pickupBody.renderer.enabled = false;
		collider.enabled = false;
	}
	
	void ActivateObject() {
		pickupBody.renderer.enabled = true;
		collider.enabled = true;
	}
	
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) {
		bool active = false;
		// The stream carries a single bool, written from IsActive by the sender and applied
		// through the setter on receivers.
		if (stream.isWriting) {
			active = IsActive;
			stream.Serialize(ref active);
		}
		else {
			stream.Serialize(ref active);
			IsActive = active;
		}
	}
}
