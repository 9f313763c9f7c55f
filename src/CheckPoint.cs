/*
 * Moves the shared spawnPoint transform to this checkpoint's position whenever a PlayerBody
 * enters.
 */
using UnityEngine;

public class CheckPoint : BaseBehaviour {

	public Transform spawnPoint;
	public Transform checkPointPosition;

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.name == "PlayerBody")
		{
			spawnPoint.position = checkPointPosition.position;
		}
	}
}
