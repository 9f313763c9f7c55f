/*
 * Holds a Door reference and checks for a PlayerBody entering its trigger.
 */
using UnityEngine;

public class DoorAction : BaseBehaviour {

	public Door door;

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.name == "PlayerBody")
		{
		}
	}
}
