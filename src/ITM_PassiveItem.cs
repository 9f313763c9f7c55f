/*
 * Timed item: activation sets the timer, clears availability and applies the effect. FixedUpdate
 * counts down, and Deactivate removes the effect only once because it is guarded by activated,
 * even when both death and the timer call it.
 */
using UnityEngine;

public class ITM_PassiveItem : ITM_BaseItem {

	public float itemTimer;
	protected float currentItemTimer;

	public override void OnPickup ()
	{
		base.OnPickup ();
		available = true;
	}

	public override void Activate ()
	{
		currentItemTimer = itemTimer;
		base.Activate ();
		available = false;
		activated = true;
		ApplyEffect();
	}

	public override void Deactivate() {
		if(activated) {
			activated = false;
			currentItemTimer = 0;
			RemoveEffect();
		}
	}

	public override string GetEndInfo() {
		if( activated ) {
			// Rounds up, so 0.2 seconds left shows "1".
			return Mathf.CeilToInt(currentItemTimer).ToString();
		} else {
			return string.Empty;
		}
	}
	
	public override float GetItemTime () {
		if( activated ) {
			return itemTimer;
		} else {
			return -1f;
		}
	}

	public override float GetItemCurrentTime () {
		if( activated ) {
			return currentItemTimer;
		} else {
			return -1f;
		}
	}

	void FixedUpdate() {
		if(activated) {
			// Time.deltaTime read inside FixedUpdate gives the fixed step.
			currentItemTimer -= Time.deltaTime;
			if(currentItemTimer <= 0) {
				Deactivate();
			}
		}
	}

	public virtual void ApplyEffect() {
		
	}

	public virtual void RemoveEffect() {
		
	}

	void DeathItem() {
		Deactivate();
	}
}
