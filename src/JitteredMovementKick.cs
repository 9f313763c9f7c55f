/*
 * On non-owner copies, scores sudden position jumps each physics step and asks the owner's client
 * to kick itself once enough jumps have been reported.
 */
using UnityEngine;

public class JitteredMovementKick : BaseBehaviour {

	public float distanceThreshold = 15f;
	public float incrementVelocity = 0.4f;
	public float decrementVelocity = 0.01f;

	public int kickCounterLimit = 3;
	private int kickCounter = 0;

	// Use this for initialization
	void Start () {
		if( photonView.isMine ) {
			enabled = false;
		}
		lastPosition = rigidbody.position;
		levelManager = GameObject.Find("LevelManager").GetComponentSafe<LevelManager>();
	}

	private Vector3 lastPosition;
	public float hasJitteredMovement;
	public float maxDistance;

	void FixedUpdate() {
		float distance = Vector3.Distance(rigidbody.position, lastPosition);
		lastPosition = rigidbody.position;

		maxDistance = Mathf.Max(maxDistance, distance);

		// Each jump over distanceThreshold adds 0.4, so three in quick succession reach 1 (0.4,
		// 0.8, then 1.2 clamped); quiet steps drain 0.01.
		if(distance > distanceThreshold) {
			hasJitteredMovement += incrementVelocity;
		}
		else {
			hasJitteredMovement = Mathf.Max(hasJitteredMovement - decrementVelocity, 0f);
		}

		if(hasJitteredMovement >= 1f) {
			hasJitteredMovement = 1f;
			photonView.RPC("KickRequest", photonView.owner);
		}
	}

	private LevelManager levelManager;

	[RPC]
	void KickRequest() {
		// Kicks only after more than kickCounterLimit requests, for example on the 4th request
		// with a limit of 3.
		if( ++kickCounter > kickCounterLimit ) {
			levelManager.AutoKick();
		}
	}

	/// <summary>
	/// Resets the baseline so a deliberate teleport does not count as a jump.
	/// </summary>
	void OnTeleport() {
		lastPosition = rigidbody.position;
	}
}
