using UnityEngine;

public class JumpPlatform : BaseBehaviour {

	public bool cancelMovimentation;
	public bool lockMovementByTime;
	public float lockTime;
	public float jumpSpeed = 100;

	void OnTriggerEnter(Collider other)
	{
		// Only the owning client launches its own body.
		if (!other.transform.root.gameObject.GetPhotonView().isMine)
		{
			return;
		}

		if (Vector3.Angle(transform.up, Vector3.up) > 20)
		{
			if (Mathf.Sign(other.transform.root.rigidbody.velocity.x) != Mathf.Sign(transform.up.x)) // Checar se ele ta caindo pelo outro lado
			{
				if (Mathf.Abs(other.transform.root.rigidbody.velocity.x) > 10) // Se a velocidade for menor que 10, significa que ele ta chegando devagar, entao ele deve bater na plataforma e cair
				{
					return;
				}
			}
		}

		// Velocity is zeroed first, so the launch does not depend on incoming speed. The impulse
		// is jumpSpeed along the platform's up.
		other.transform.root.rigidbody.velocity = Vector3.zero;
		other.transform.root.rigidbody.AddForce(jumpSpeed * transform.up, ForceMode.Impulse);

		if (cancelMovimentation)
		{
			other.transform.root.gameObject.GetComponentSafe<RigidbodyMovement>().StartIsJumpingCoroutine(); // Will clear the "IsJumping" flag on RigidbodyMovement class, so the player can double jump
		}

		if (lockMovementByTime)
		{
			// With lockTime 0.5, input is blocked from 0.1 s to 0.61 s after launch.
			Invoke("Lock", 0.1f);
			Invoke("CancelLock", 0.11f + lockTime);
		}
	}

	void Lock()
	{
		PlayerInput.BlockInput();
	}

	void CancelLock()
	{
		PlayerInput.UnblockInput();
	}
}
