/*
 * Provides an RPC that plays a named sound at this object's transform.
 */
using UnityEngine;

public class AudioScript : BaseBehaviour {

	void Start () {
	}
	
	void Update () {
	}

	[RPC]
	public void PlaySoundByName(string soundName)
	{
		AudioController.Play (soundName,transform);
	}
}
