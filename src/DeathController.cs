/*
 * Swaps a player between the live body and a ragdoll. The owning client also freezes the body and
 * turns off its movement, jetpack, jump and weapons, while every client switches the visuals and
 * the gravity.
 */
using UnityEngine;

public class DeathController : BaseBehaviour {
	
	public ParticleSystem jetpackFx;
	
	public GameObject playerBody;
	public GameObject playerRagdoll;
	public GameObject ragdollRoot;
	public Vector3 initialRadollPosition;
	public GameObject weapons;
	public int explosionForce = 20;

	private RagdollScript ragdoll;

	void Start () {
		ragdoll = GetComponent<RagdollScript>();
	}

	public void SetObjectVisibility (bool visible) {
		if (gameObject.GetPhotonView().isMine) {
			transform.rigidbody.velocity = Vector3.zero;
			gameObject.GetComponent<RigidbodyMovement>().enabled = visible;
			gameObject.GetComponent<Jetpack>().enabled = visible;
			gameObject.GetComponent<Jump>().enabled = visible;
			weapons.SetActive(visible);
		}
		
		// The root velocity is read before the body is deactivated, so the ragdoll can be spawned
		// with it.
		Vector3 r = playerBody.transform.root.rigidbody.velocity;
		
		if (ragdoll) {
			// Hiding the body (visible false) spawns the ragdoll, and showing the body passes
			// false.
			ragdoll.Spawn(!visible, r);
		}
		
		playerBody.SetActive(visible);
		playerBody.transform.root.rigidbody.useGravity = visible;
	}
}
