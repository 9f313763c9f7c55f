/*
 * A breakable item box. When the owning player touches it, a random item allowed by itemMask is
 * given to a player who holds none. Either way, every client is told to break the box, play its
 * break effect and respawn it after respawnTime. Only the master client brings it back, and the
 * active state is also synced through the Photon view.
 */
using UnityEngine;

public class ItemPickupManager : BaseBehaviour {
	
	public ParticleSystem breakFx;
	public float respawnTime = 20;
	private float timer = 0.0f;
	public bool isActive = true;
	public string[] itemMask;
	
	public bool IsActive {
		get {
			return isActive;
		}
		
		set {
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
		if (other.tag == "Player" && other.name == "PlayerBody") {
			GameObject otherGameObject = other.transform.root.gameObject;
			
			if (otherGameObject.GetPhotonView().isMine) {
				ITM_Items itemController = otherGameObject.GetComponentInChildrenSafe<ITM_Items>(false);
				// A player who already holds an item gets nothing, but the box still breaks below.
				if (!itemController.HasItem) {
					// RandomItem returns an index into availableItems that is limited by itemMask.
					int randItem = itemController.RandomItem(itemMask);
					string itemName = itemController.availableItems[randItem].itemName;
					string itemSprite = itemController.availableItems[randItem].itemSpriteName;
					itemController.GetItem(randItem);
					AudioController.Play("ItemPickup", otherGameObject.transform);
				}	
				
				photonView.RPC("ReactivateRPC", PhotonTargets.All, respawnTime);
			}
		}	
	}

	void FixedUpdate () {
        if (!IsActive) {
            // Inside FixedUpdate, Time.deltaTime gives the fixed step, so the countdown follows
            // physics time.
            timer -= Time.deltaTime;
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
	
	private void DisableObject () {
		AudioController.Play("ItemBreak", transform.position);
		
		// GetComponentsInChildren also returns this object's own renderers, so the whole box is
		// hidden.
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = false;
		}
		
		// This re-shows this object's own particle renderer, which the loop above just hid.
		gameObject.GetComponentSafe<ParticleSystem>().renderer.enabled = true;
		// The break effect's renderers are re-enabled because the loop above hides them whenever
		// breakFx sits under this object.
		foreach (Renderer r in breakFx.gameObject.GetComponentsInChildren<Renderer>()) {
			r.enabled = true;
		}
		
		// Simulate(0) rewinds the effect to its start before Play(true) runs it together with its
		// child systems.
		breakFx.Simulate(0);
		breakFx.Play(true);
		breakFx.enableEmission = true;
		collider.enabled = false;
	}
	
	private void ActivateObject () {
		// Every child renderer is turned back on, including the break effect's renderers when they
		// sit under this object.
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = true;
		}
		collider.enabled = true;
	}
	
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) {
		bool active = false;
		// The stream carries a single bool; receivers apply it through the setter, so the break
		// effect plays only on a change.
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
