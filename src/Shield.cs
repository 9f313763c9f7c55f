/*
 * Base shield: lets all damage through and reports no charge.
 */
using UnityEngine;

public class Shield : BaseBehaviour {

	public virtual int ReduceDamage(int originalDamage) {
		return originalDamage;
	}

	public virtual float ChargeLeft() {
		return 0;
	}

}
