/*
 * Charge-based item: pickup refills charges, each activation spends one and runs Act, and
 * availability ends once none remain.
 */
using UnityEngine;

public class ITM_ActiveItem : ITM_BaseItem {

	public int numberOfCharges;
	protected int currentCharges;

	// Update is called once per frame
	void Update () {
	
	}

	public override void OnPickup ()
	{
		base.OnPickup ();
		currentCharges = numberOfCharges;
		available = true;
	}

	public override void Activate ()
	{
		base.Activate ();
		currentCharges --;
		Act();
		if(currentCharges <= 0) available = false;
	}

	public override string GetEndInfo() {
		// A single-charge item shows no count.
		return (numberOfCharges > 1)? currentCharges.ToString() : string.Empty;
	}

	public virtual void Act() {

	}
}
