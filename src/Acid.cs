using UnityEngine;
using System.Collections;

public class Acid : BaseBehaviour {

	public int damage = 50;
	public float frequencyInSeconds = 1;

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.name == "PlayerBody")
		{
			// Started by name so StopCoroutine("ApplyDamage") can stop it. Stopping it ends every
			// ApplyDamage run on this object.
			StartCoroutine("ApplyDamage", collider.transform.root.gameObject.GetPhotonView());
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if (collider.name == "PlayerBody")
		{
			StopCoroutine("ApplyDamage");
		}
	}

	private IEnumerator ApplyDamage(PhotonView playerView)
	{
		PlayerInfo playerInfo = playerView.GetComponent<PlayerInfo>();

		// The first hit lands on entry, then one every frequencyInSeconds until death. With the
		// defaults that is 50 damage per second.
		while (!playerInfo.IsDead)
		{
			// Sent to the local player only.
			playerView.RPC("ApplyDamage", PhotonNetwork.player, damage, playerView.viewID, transform.up, "Acid");
			yield return new WaitForSeconds(frequencyInSeconds);
		}
	}
}
