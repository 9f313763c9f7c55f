/*
 * Base item with availability and activation flags and virtual hooks whose defaults do nothing;
 * the time getters return -1 to mean there is no timer.
 */
using UnityEngine;

public class ITM_BaseItem : BaseBehaviour {

	public bool available = false;
	public bool activated = false;
	public string itemName = "Item";
	public string itemSpriteName = "SpriteItem";

	public virtual void Activate() {

	}

	public virtual void OnPickup() {
		
	}

	public virtual string GetEndInfo() {
		return string.Empty;
	}
	
	public virtual float GetItemTime () {
		return -1f;
	}
	
	public virtual float GetItemCurrentTime () {
		return -1f;
	}

	public virtual void Deactivate() {
		
	}
}
