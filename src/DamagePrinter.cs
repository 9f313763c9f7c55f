/*
 * Shows a damage number and a downward blood splatter at this object when OnReceiveDamage arrives.
 */
using UnityEngine;

public class DamagePrinter : BaseBehaviour {

	void OnReceiveDamage(int damage)
	{
		EffectsManager.instance.InstantiateDamageText(transform.position, damage);
		EffectsManager.instance.InstantiateBloodSplatter(transform.position, Vector3.down);
	}
}
