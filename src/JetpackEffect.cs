/*
 * At start, hands the plain jetpack particle system to the root's PlayerInfo, if there is one.
 */
using UnityEngine;

public class JetpackEffect : BaseBehaviour {

	private PlayerInfo playerInfo;
	public ParticleSystem jetpackFx;
	public ParticleSystem jetpackOverClockFx;

	
	// Use this for initialization
	void Start () {
		playerInfo = rootGameObject.GetComponent<PlayerInfo>();
	    
		if(playerInfo) {
			playerInfo.jetpackFx = jetpackFx;
		}
	}
}
