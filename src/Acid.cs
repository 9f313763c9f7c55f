/*
 * Damages a player standing in this trigger. Entering starts a coroutine that sends an ApplyDamage
 * RPC every frequencyInSeconds until that player is dead, and leaving stops it. Only colliders
 * named PlayerBody count.
 */
using UnityEngine;
using System.Collections;

public class Acid : BaseBehaviour {

	public int damage = 50;
	public float frequencyInSeconds = 1;
	private Hashtable damageRoutines = new Hashtable();

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.name == "PlayerBody")
		{
			// Kept by collider, so that a player's exit stops only that player's ApplyDamage run.
			damageRoutines[collider] = StartCoroutine(ApplyDamage(collider.transform.root.gameObject.GetPhotonView()));
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if (collider.name == "PlayerBody")
		{
			StopCoroutine((Coroutine)damageRoutines[collider]);
		}
	}

	private IEnumerator ApplyDamage(PhotonView playerView)
	{
		PlayerInfo playerInfo = playerView.GetComponent<PlayerInfo>();

		// IsDead is checked before each hit, so a dead player ends the loop with no exit event.
		while (!playerInfo.IsDead)
		{
			playerView.RPC("ApplyDamage", PhotonNetwork.player, damage, playerView.viewID, transform.up, "Acid");
			yield return new WaitForSeconds(frequencyInSeconds);
		}
	}
}
