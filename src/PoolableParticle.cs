/*
 * Particle effect for the object pool: it is placed and oriented when played and counts as
 * finished once its particle system stops.
 */
using UnityEngine;

public class PoolableParticle : PoolableInterface {
	
	public override void Kill () {
	    particleSystem.Stop();
	}
	
    public void PlayEffect (Vector3 position, Quaternion orientation) {
		transform.position = position;
		transform.rotation = orientation;
		particleSystem.Play();
	}
	
	public override bool Finished () {
		return particleSystem.isStopped;
	}
}
