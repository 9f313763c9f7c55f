/*
 * A weapon pickup that shows one child weapon and gives it to the owning player with a set amount
 * of ammo. SetPickupWeapon chooses the child by name. A touch hides the pickup on every client for
 * respawnTime, and only the master client brings it back. The active flag is also synced through
 * the Photon view.
 */
using UnityEngine;

public class WeaponPickupManager : BaseBehaviour {

	public float respawnTime = 20;
	public GameObject selectedWeapon;
	public int selectedWeaponAmmo;
	private float timer = 0.0f;
	public bool isActive = true;

	private bool IsActive {
		get {
			return isActive;
		}
		
		set {
			// The setter only acts on a change, so repeated RPCs or sync updates leave the object
			// as it is.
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
	
	[RPC]
	void SetPickupWeapon (string selectedWeaponName, int pickupAmmo) {
		// transform.Find searches the direct children by name. If the name is not found, an error
		// is logged and the previous weapon and ammo stay.
		Transform selectedWeaponTransform = transform.Find(selectedWeaponName);
		if (selectedWeaponTransform == null) {
			Debug.LogError("Could not find weapon name: \"" + selectedWeaponName + "\"");
			return;
		}
		
		selectedWeapon = selectedWeaponTransform.gameObject;
		UpdateWeapon();
		
		selectedWeaponAmmo = pickupAmmo;
	}

	public void UpdateWeapon () {
		// Every direct child is hidden first, so only selectedWeapon, which must be a child, stays
		// visible.
		foreach (Transform weapon in transform) {
			weapon.gameObject.SetActive(false);
		}
		
		selectedWeapon.SetActive(true);
	}

	void OnTriggerEnter (Collider other) {
		// The toast, the equip with the stored ammo and the sound happen only on the touching
		// player's own client. The RPC then hides the pickup everywhere.
		if (other.tag == "Player" && other.name == "PlayerBody" && other.transform.root.gameObject.GetPhotonView().isMine) {
			ToastGUI.instance.DoWeaponToast(selectedWeapon.name, null);
			other.transform.root.gameObject.GetComponentInChildrenSafe<WeaponChooser>(false).EquipWeapon(selectedWeapon.name, selectedWeaponAmmo);
			AudioController.Play("WeaponPickup", transform);
			photonView.RPC("ReactivateRPC", PhotonTargets.All, respawnTime);
		}
	}

	void FixedUpdate () {
		if (!IsActive) {
			timer -= Time.deltaTime;
			// Only the master client sends Activate, so one message restores the pickup for
			// everyone.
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
		Collider weaponPickupCollider = GetComponent<Collider>();
		weaponPickupCollider.enabled = false;
		// Only the selected weapon and the collider are hidden; the other children are already
		// inactive from UpdateWeapon.
		selectedWeapon.SetActive(false);
	}
	
	void ActivateObject() {
		Collider weaponPickupCollider = GetComponent<Collider>();
		weaponPickupCollider.enabled = true;
		selectedWeapon.SetActive(true);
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
