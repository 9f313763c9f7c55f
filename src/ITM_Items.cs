/*
 * Per-player inventory over a fixed array of items, each referred to across the network by its
 * index, with at most one flagged available. Pickup runs GetItem, then a delay coroutine, then
 * SyncGetItem on all clients. Use runs Update, then EnableItem on all clients. ActiveItem holds
 * the running passive item so that a new one, or death, can deactivate it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

public class ITM_Items : BaseBehaviour {
	
	public ITM_BaseItem[] availableItems;
	public bool[] enabledItems;
	public float randomizeTime = 1f;
	public ParticleSystem powerUpParticle;

	public bool isRandomizing = false;

	public Action onItemPickup;

	private PlayerInfo playerInfo;

	private ITM_BaseItem activeItem;
	
	public bool HasItem {
		get {
			foreach(ITM_BaseItem item in availableItems) {
				if (item.available)
					return true;
			}

			return false;
		}
	}
	public ITM_BaseItem AvailableItem {
		get {
			return availableItems.FirstOrDefault(i => i.available);
		}
		// Only null is handled: it clears every flag, and assigning an item does nothing.
		set {
			if ( value == null ) {
				foreach(ITM_BaseItem item in availableItems) {
					item.available = false;
				}
			}
		}
	}

	public ITM_BaseItem ActiveItem {
		get { return activeItem; }
		set { activeItem = value; }
	}

	public int AvailableItemIndex {
		get {
			return availableItems.ToList().FindIndex(i => i.available);
		}
	}

	[RPC]
	public void RemoveAllItems() {
		foreach(ITM_BaseItem item in availableItems) {
			item.available = false;
		}
	}

	void Start() {
		playerInfo = rootGameObject.GetComponentSafe<PlayerInfo>();
	}
	
	void Update () {
		if( photonView.isMine && !playerInfo.IsDead ) {
			// Availability is cleared locally first, so HasItem is false on the next frame; every
			// client then activates the same index.
			if( HasItem && PlayerInput.GetButtonDown("ActivatePowerUp") ) {
				int itemIndex = AvailableItemIndex;
				AvailableItem.available = false;
				photonView.RPC("EnableItem", PhotonTargets.All,  itemIndex);
			}

			PowerUpCheat();
		}

		// Drops the reference once the item is no longer activated, for example after its timer
		// runs out.
		if (ActiveItem != null && !ActiveItem.activated){	
			ActiveItem = null;
		}

		
	}
	
	void PowerUpCheat() {
		if ( ! EnableCheats.useCheats ) return;
		if (    Input.GetKey(KeyCode.LeftControl)
		     && Input.GetKeyDown(KeyCode.J) )
		{
			//give a random power up
			GetItem(RandomItem());
		}

		int start = (int) KeyCode.F2;
		int end = (int) KeyCode.F11;
		// F2..F11 map to indices 0..9, or 10..19 with Left Shift held; for example, Ctrl+Shift+F4
		// enables index 12.
		for (int key = start, itemIndex = 0; key <= end; key++, itemIndex++) {
			int aux = itemIndex;
			if (Input.GetKey(KeyCode.LeftShift)) aux += 10;
			if(    aux < availableItems.Length
			    && Input.GetKey(KeyCode.LeftControl)
			    && Input.GetKeyDown((KeyCode) key) )
			{
				//give the powerup in the current index
				photonView.RPC("EnableItem", PhotonTargets.All,  aux);
			}
		}
	}

	[RPC]
	public void EnableItem(int itemIndex) {
		if ( !IsValidItemIndex(itemIndex) ) {
			return;
		}
		PlayPowerUpEffect();
		// Only strict subclasses of ITM_PassiveItem count, and the previous passive effect is
		// removed before the new one starts.
		if ( availableItems[itemIndex].GetType().IsSubclassOf(typeof(ITM_PassiveItem)) ) {
			if ( ActiveItem != null ) {
				ActiveItem.Deactivate();
			}

			ActiveItem = availableItems[itemIndex];
		}
		availableItems [itemIndex].Activate ();
	}
	
	public int RandomItem(string[] itemMask = null) {
		bool noItemMask = itemMask == null || itemMask.Length == 0;
		ArrayList enabledItemsIndices = new ArrayList();
		for (int i = 0; i < availableItems.Length; i++) {
			// Candidates are enabled indices, further limited to items whose itemName appears in
			// the mask when a mask is given.
			if(enabledItems[i] && (noItemMask || itemMask.Contains(availableItems[i].itemName))) {
				enabledItemsIndices.Add(i);
			}

		}

		// Returns -1 when no candidate exists; GetItem passes it through, and SyncGetItem then
		// ignores it as invalid.
		if(enabledItemsIndices.Count == 0) {
			Debug.LogError("A mascara de items nao inclui nenhum item disponivel.");
			return -1;
		}

		return (int) enabledItemsIndices[UnityEngine.Random.Range(0, enabledItemsIndices.Count)];
	}
	
	public void GetItem(int itemIndex) {
		StartCoroutine( RandomizeAndGetItem(itemIndex) );
	}

	IEnumerator RandomizeAndGetItem(int itemIndex) {
		isRandomizing = true;
		yield return new WaitForSeconds(randomizeTime);
		isRandomizing = false;
		photonView.RPC( "SyncGetItem", PhotonTargets.All, itemIndex );
	}

	[RPC]
	void SyncGetItem(int itemIndex) {
		if ( !IsValidItemIndex(itemIndex) ) {
			return;
		}

		// Clears any item still held, so the new one is the only available item.
		AvailableItem = null;

		availableItems[itemIndex].OnPickup();

		
		if ( onItemPickup != null ) {
			onItemPickup();
		}
	}

	private bool IsValidItemIndex(int itemIndex) {
		return availableItems != null && itemIndex >= 0 && itemIndex < availableItems.Length;
	}

	void PlayPowerUpEffect() {
		powerUpParticle.Simulate(0);
		powerUpParticle.Play();
	}

	void Death() {
		if ( ActiveItem ) {
			ActiveItem.Deactivate();
		}
	}
}
