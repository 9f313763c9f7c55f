/*
 * Plays pooled visual effects through a static instance that is set in Awake. Blood splatters,
 * which can also be triggered as an RPC, face along a hit direction, and damage numbers come from
 * two separate text pools.
 */
using UnityEngine;

public class EffectsManager : BaseBehaviour {
	
	public static EffectsManager instance;
	
	public ObjectPool bloodSplatterPool;
	public ObjectPool damageTextPool;	
	public ObjectPool selfDamageTextPool;
	
	void Awake() {
		instance = this;
	}

	[RPC]
	public void InstantiateBloodSplatter(Vector3 position, Vector3 direction) {
		// LookRotation turns the hit direction into an orientation, so the particles spray along
		// it.
		bloodSplatterPool.GetObject<PoolableParticle>().PlayEffect(position, Quaternion.LookRotation(direction));
	}
	
	public void InstantiateDamageText(Vector3 position, int damage) {
		damageTextPool.GetObject<PoolableDamage>().PlayEffect(position, damage);
	}
	
	public void InstantiateSelfDamage(Vector3 position, int damage) {
		selfDamageTextPool.GetObject<PoolableDamage>().PlayEffect(position, damage);
	}
}
