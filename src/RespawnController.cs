/*
 * Passes a networked Revive call on to the parent object's Revive handlers.
 */
using UnityEngine;

public class RespawnController : BaseBehaviour {

	[RPC]
	void Revive() {
		transform.parent.SendMessage("Revive");
	}
}
