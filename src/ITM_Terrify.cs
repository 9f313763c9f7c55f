/*
 * Active item whose Act plays a shockwave on every client, while only the owner finds enemy hit
 * colliders within radius and sends each one a fear RPC lasting time seconds.
 */
using UnityEngine;

public class ITM_Terrify : ITM_ActiveItem {
	public ParticleSystem disarmShockwave;

	public float radius = 150;
	public float time = 10f;

	private GameObject[] playersInGame;

	public override void Act ()
	{
		base.Act ();

		disarmShockwave.Simulate(0);
		disarmShockwave.Play();

		if (photonView.isMine) {
			Terrify();
		}
	}

	private Collider[] GetPlayerCollidersInRange() {
		// Radius is measured from the root's position, so the sphere centres on the player.
		return Physics.OverlapSphere(transform.root.position, radius);
	}

	/// <summary>
	/// Apply Fear Effect to PlayersColliders in range
	/// </summary>
	private void Terrify() {
		Team myTeam = rootGameObject.GetComponentSafe<TeamController>().Team;
		foreach(Collider collider in GetPlayerCollidersInRange()) {
			PhotonView colliderView = collider.transform.root.gameObject.GetPhotonView();
			if ( collider.tag == "BulletTrigger" &&
			     TeamController.IsInBulletTriggerLayer(collider.gameObject) &&
			     !colliderView.isMine &&
			     !TeamController.IsBulletTriggerInTeam(collider.gameObject, myTeam) ) {

				// PhotonTargets.All lets every client apply the fear.
				colliderView.RPC("SetFear", PhotonTargets.All, time);
			}
		}
	}

}
