/*
 * Active item that, on the owner's client, takes the held item of the first opposing player who
 * has one, or heals its own player by 100 if nobody does. The item is cleared on both players via
 * RPCs and then granted to the thief through the normal delayed pickup, by index, so both players
 * share the same item array order.
 */
using UnityEngine;

public class ITM_Stealer : ITM_ActiveItem {

	public ParticleSystem stealerFxOwner;
	public ParticleSystem stealerFxStolen;
	public ParticleSystem stealerFxHealth;

	private GameObject pickupToast;

	void Start() {
		pickupToast = GameObject.Find("PickupToast");
	}

	public override void Act ()
	{
		base.Act ();
	
		// Every client runs base.Act, but only the owner searches and sends RPCs.
		if(!photonView.isMine) return;

		// My item
		ITM_Items myItems = this.GetComponentSafe<ITM_Items>();
	
		GameObject[] players = GetAllPlayers();
		Team myTeam = rootGameObject.GetComponentSafe<TeamController>().Team;
		foreach (GameObject player in players) {
			// Skips the local player and teammates; the first qualifying enemy holding an item
			// ends the search.
			if ( !player.GetPhotonView().isMine &&
			     !TeamController.IsBulletTriggerInTeam(player, myTeam) )
			{
				ITM_Items otherItems = player.GetComponentInChildrenSafe<ITM_Items>();
				if (otherItems.HasItem) {
					StealItem(myItems, otherItems);
					return;
				}
			}
		}
		IncreaseHealth();
	}

	private void StealItem (ITM_Items myItem, ITM_Items otherItems) {
		// The index is read before RemoveAllItems clears it, since AvailableItemIndex would then
		// return -1.
		int otherItemIndex = otherItems.AvailableItemIndex;
		// RPC
		otherItems.gameObject.GetPhotonView().RPC("RemoveAllItems", PhotonTargets.All);
		otherItems.gameObject.GetPhotonView().RPC("PlayStealerFxStolen", PhotonTargets.All);
		photonView.RPC("PlayStealerFxOwner", PhotonTargets.All);

		myItem.gameObject.GetPhotonView().RPC("RemoveAllItems", PhotonTargets.All);


		myItem.GetItem(otherItemIndex);
		pickupToast.GetComponentInChildrenSafe<PickupToast>().StartPickupEffect(
			myItem.availableItems[otherItemIndex].itemName, 
			myItem.availableItems[otherItemIndex].itemSpriteName, 
			transform.root
		);
	}
	
	private void IncreaseHealth () {
		photonView.RPC("PlayStealerFxHealth", PhotonTargets.All);
		// DontRequireReceiver makes this a no-op when nothing handles IncreaseHealth.
		transform.parent.SendMessage("IncreaseHealth", 100, SendMessageOptions.DontRequireReceiver);
	}
	
	private GameObject[] GetAllPlayers () {
		return GameObject.FindGameObjectsWithTag("NetworkedPlayer");
	}

	[RPC]
	void PlayStealerFxOwner() {
		stealerFxOwner.Simulate(0);
		stealerFxOwner.Play();
		AudioController.Play("Stealer_Laugh", transform);
	}

	[RPC]
	void PlayStealerFxStolen() {
		stealerFxStolen.Simulate(0);
		stealerFxStolen.Play();
		AudioController.Play("Stealer_Boo", transform);
	}

	[RPC]
	void PlayStealerFxHealth() {
		stealerFxHealth.Simulate(0);
		stealerFxHealth.Play();
		AudioController.Play("Stealer_Health", transform);
	}
}
