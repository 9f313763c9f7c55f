/*
 * Pushes the local player's root rigidbody along this platform's up direction through
 * RigidbodyMovement.Accelerate. Bodies already faster than maxJumpSpeed and players owned by other
 * clients are skipped, and cancelMovement also restarts the jumping coroutine.
 */
using UnityEngine;

public class BoostPlatform : BaseBehaviour {

	public bool cancelMovement;
	public float maxJumpSpeed = 100;
	public float acceleration = 2;

	void OnTriggerEnter(Collider other)
	{
		if (other.transform.root.rigidbody.velocity.magnitude > maxJumpSpeed)
		{
			return;
		}

		if (!other.transform.root.gameObject.GetPhotonView().isMine)
		{
			return;
		}

		other.transform.root.gameObject.GetComponentSafe<RigidbodyMovement>().Accelerate(transform.up, acceleration, maxJumpSpeed);

		if (cancelMovement)
		{
			other.transform.root.gameObject.GetComponentSafe<RigidbodyMovement>().StartIsJumpingCoroutine();
		}
	}
}
