/*
 * Smooths remote players' rigidbodies from a newest-first buffer of timestamped position and
 * velocity snapshots received over Photon. The owner writes compressed state. Other clients push
 * each reading into slot 0, and FixedUpdate plays back at a time delayed by the two pings,
 * interpolating when a newer snapshot exists and otherwise extrapolating from the newest one.
 * SetSyncMovement pauses serialization, and OnTeleport collapses the buffer onto the current
 * position.
 */
using UnityEngine;

/// <summary>
/// NetworkView should be observing NetworkMovementPrediction
/// </summary>
public class NetworkMovementPrediction : BaseBehaviour {

	public Collider playerCollider;

	public int bufferedStatesMaxCount = 20;

	public float positionSyncBias = 0.7f;
	public float velocitySyncBias = 1f;
	public float maxExtrapolationLength = 0.1f;
	public float extrapolationSmoothTimeInSeconds = 0.03f;
	private double latestStateTimeStamp = double.NegativeInfinity;

	private bool syncMovement = true;

	private PlayerInfo playerInfo;

	// Interpolation
	private float smoothTime;

	// Buffered States
	private State[] bufferedStates;
	/// <summary>
	/// Number of filled slots, capped at the buffer length; slots beyond it hold default states.
	/// </summary>
	private int bufferedStatesCount;

	internal struct State
	{
		internal double timestamp;
		internal Vector3 position;
		internal Vector3 velocity;
	}
	
	void Awake()
	{
		bufferedStates = new State[bufferedStatesMaxCount];
		bufferedStatesCount = 0;
		playerInfo = GetComponent<PlayerInfo>();
	}

	void Start()
	{
		if ( photonView.isMine ) {
			// The owner drives its own body, so playback is turned off there.
			base.enabled = false;
		}

		// When this object has no PlayerInfo, it is taken from the bullet's throwing player so
		// that ping lookups still work.
		if (playerInfo == null ) {
			GameObject playerToKill = this.GetComponentSafe<GenericBullet>().throwingPlayer;

			playerInfo = playerToKill.transform.root.gameObject.GetComponentSafe<PlayerInfo>();
		}
	}

	public void SetSyncMovement(bool value) {
		syncMovement = value;
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo netInfo)
	{
		if ( ! syncMovement ) return;

		if (stream.isWriting)
		{
			int compressedPosition = Compressor.CompressPosition(rigidbody.position);
			int compressedVelocity = Compressor.CompressVelocity(rigidbody.velocity);
			stream.Serialize(ref compressedPosition);
			stream.Serialize(ref compressedVelocity);

		}
		else
		{
			int compressedPosition = 0;
			int compressedVelocity = 0;

			stream.Serialize(ref compressedPosition);
			stream.Serialize(ref compressedVelocity);

			// shift buffer
			for (int i = bufferedStates.Length - 1; i >= 1; i--)
			{
				bufferedStates[i] = bufferedStates[i - 1];
			}

			// first state is always overwritten
			State state;
			state.timestamp = netInfo.timestamp;
			state.position = Compressor.DecompressPosition(compressedPosition);
			state.velocity = Compressor.DecompressVelocity(compressedVelocity);
			bufferedStates[0] = state;

			bufferedStatesCount = Mathf.Min(bufferedStatesCount + 1, bufferedStates.Length);
		}
	}

	void EnableDynamicFriction(bool enabled) {
		if(playerCollider) {
			playerCollider.material.dynamicFriction2 = enabled ? 1f : 0f;
			playerCollider.material.staticFriction2 = enabled ? 1f : 0f;
		}
	}

	void FixedUpdate()
	{
		// Friction stays off during interpolation; Extrapolate turns it back on only when there
		// are states.
		EnableDynamicFriction(false);

		// Both pings are in milliseconds, so dividing their sum by 2000 gives their average in
		// seconds: 80 and 120 ms give 0.1 s of delay.
		double ping = (double) (playerInfo.ping + PhotonNetwork.GetPing())/2000.0;
		double interpolationTimestamp = PhotonNetwork.time - ping;
		
		// if we have buffer to interpolate, do it. otherwise, extrapolate
		if (bufferedStates[0].timestamp > interpolationTimestamp) {
			Interpolate(interpolationTimestamp);
		} else {
			Extrapolate(interpolationTimestamp);
		}
	}

	void SyncMovement(Vector3 position, Vector3 velocity) {
		if ( ! rigidbody.isKinematic ) {
			// Kinematic bodies keep their velocity. With the default biases, velocity snaps fully
			// and position moves 70% of the way each step.
			rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, velocity, velocitySyncBias);
		}
		rigidbody.position = Vector3.Lerp(rigidbody.position, position, positionSyncBias);
	}

	void Interpolate(double interpolationTimestamp)
	{
		smoothTime = 0;
		
		for (int i = 0; i < bufferedStatesCount; i++)
		{
			// if timestamp is less or this is the last valid state, interpolate between this and the next (older) one
			if (bufferedStates[i].timestamp <= interpolationTimestamp || i == bufferedStatesCount-1)
			{
				// the state one slot newer (<100ms) than the best playback state
				State rhs = bufferedStates[Mathf.Max(i - 1, 0)];

				// the best playback state (closest to 100 ms old (default time))
				State lhs = bufferedStates[i];

				// use the time between the two slots to determine if interpolation is necessary
				double lhsRhsTimeDiff = rhs.timestamp - lhs.timestamp;
				// When the states are under 0.0001 s apart (including i = 0, where both are the
				// same state), the older state is used directly.
				if (lhsRhsTimeDiff > 0.0001)
				{
					// as the time difference gets closer to 100 ms t gets closer to 1 in 
					// which case rhs is only used
					float t = (float) ((interpolationTimestamp - lhs.timestamp)/ lhsRhsTimeDiff);
					
					Vector3 interpolatedPosition = Vector3.Lerp(lhs.position, rhs.position, t);
					Vector3 interpolatedVelocity = Vector3.Lerp(lhs.velocity, rhs.velocity, t);
					
					
					SyncMovement(interpolatedPosition, interpolatedVelocity);
				}
				else
				{
					// this should rarely matter, but just in case
					SyncMovement(lhs.position, lhs.velocity);
				}
				break;
			}
		}
	}

	// only use this function with the newest state
	void Extrapolate(double interpolationTimestamp)
	{
		if( bufferedStatesCount <= 0 ) {
			return;
		}
		EnableDynamicFriction( true );

		
		// get latest state
		State latest = bufferedStates[0];
		
		
		// check if latest state exceeds the threshold
		if (latestStateTimeStamp < latest.timestamp)
		{
			// triggers the smoothSmoothTime prediction -- takes the extrapolationSmoothTime in seconds
			latestStateTimeStamp = latest.timestamp;
			smoothTime = extrapolationSmoothTimeInSeconds;
		}
		
		
		//smoothing prediction -- usually done between two last parameters -- use interpolationSmoothTime(s)
		if (smoothTime > 0)
		{
			// t rises from 0 to 1 as smoothTime runs out; halfway through 0.03 s gives 0.5.
			float t = Mathf.InverseLerp(extrapolationSmoothTimeInSeconds, 0F, smoothTime);
			
			//keep smoothing towards the last set velocity
			Vector3 smoothedExtrapolationVelocity = Vector3.Lerp(rigidbody.velocity, latest.velocity, t);
			
			//update position
			float extrapolationLength = (float) (interpolationTimestamp - latest.timestamp);
			// don't allow extrapolation to extrapolate for too long
			if (extrapolationLength > maxExtrapolationLength)
				extrapolationLength = maxExtrapolationLength;
			
			// The look-ahead is capped at maxExtrapolationLength seconds, so 0.1 s at 10 units/s
			// reaches at most 1 unit past the newest state.
			Vector3 predictedPosition = latest.position + latest.velocity * extrapolationLength;

			if ( ! rigidbody.isKinematic ) {
				rigidbody.velocity = smoothedExtrapolationVelocity;
			}

			// Velocity and position are corrected only during the window; after it, the body moves
			// freely until a newer state arrives.
			rigidbody.MovePosition(Vector3.Lerp(rigidbody.position, predictedPosition, t));

			// decrease the smoothing time 
			smoothTime -= Time.deltaTime;
		}
	}

	void OnTeleport() {
		smoothTime = 0;
		// Every stored state gets the current position and zero velocity, so playback does not
		// pull the body back toward its pre-teleport path.
		for(int i = 0; i < bufferedStatesCount; i++) {
			State state = bufferedStates[i];
			state.position = rigidbody.position;
			state.velocity = Vector3.zero;
			bufferedStates[i] = state;
		}
	}
	void OnDrawGizmos() {
		if( ! enabled || playerInfo == null || bufferedStates == null || bufferedStates.Length == 0 ) {
			return;
		}

		int hash = playerInfo.name.GetHashCode();
		// The colour comes from the player name's hash, which makes each player's gizmos
		// distinguishable.
		Color32 color = new Color32((byte)(hash/2), (byte)(hash/3), (byte)(hash/5), (byte)255);

		Gizmos.color = color;

		for(int i = 0; i < bufferedStatesCount; i++) {
			State state = bufferedStates[i];
			Gizmos.DrawWireSphere(state.position, 1);
			Gizmos.DrawRay(state.position, state.velocity.normalized*2);
		}
	}
}
