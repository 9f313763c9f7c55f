/*
 * An RPC that forwards the damage amount to every OnReceiveDamage handler on this GameObject.
 */
using UnityEngine;

public class DamageReceiver : BaseBehaviour {

	[RPC]
	void ApplyDamage(int damage)
	{
		SendMessage("OnReceiveDamage", damage);
	}
}
