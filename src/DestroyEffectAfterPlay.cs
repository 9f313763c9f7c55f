// ParticleSystemDestroyer.cs from unity's website

using UnityEngine;

/// <summary>
/// Destroys the object once its particle system has played and all particles have died.
/// </summary>
public class DestroyEffectAfterPlay : MonoBehaviour {

	ParticleSystem ps; // the particle system on this object (or childern)
	
	bool hasPlayed = false; // true after the particle system has played once	

	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem>();

	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Objects without a ParticleSystem on this object are never destroyed.
		if(ps) // if particle system
		{
			if(ps.isPlaying) hasPlayed = true;
			
			// hasPlayed prevents destroying a system before it has started.
			if(!ps.IsAlive() && hasPlayed)
			{
				// destroy the object
				Destroy(gameObject); // also destroys childern
			}
			
		}
	}
}
