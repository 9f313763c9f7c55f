/*
 * Jetpack thrust for a rigidbody player. Update latches button edges, and FixedUpdate reads them
 * and then clears them. In FixedUpdate the thrust uses fuel, regeneration starts after a delay,
 * and an empty tank locks the jetpack until a button is released. Named modifiers scale the base
 * acceleration and speed cap.
 */
using UnityEngine;
using System.Collections;

public class Jetpack : BaseBehaviour {
	public float maxVerticalVelocity = 25;
	public float acceleration = 100;
	public float maxFuel = 100;
	public float fuel = 100;
	public float fuelRecoveryRate = 0.1f;
	public float fuelUsageRate = 0.1f;
	public float delayTime = 1;
	public float releaseDelayTime = 0.5f;
	public bool jetpackEnabled = true;
	private PlayerInfo playerInfo;
	private RigidbodyMovement rigidbodyMovement;
	private float timer = 0;
	private bool regenerating = false;
	private bool usingJetpack = false;
	/// <summary>
	/// Maps a modifier name to a multiplier. All the multipliers are multiplied together onto the
	/// saved base values, so 0.5 and 2 cancel out to 1.
	/// </summary>
	private Hashtable modifiers = new Hashtable();
	private float savedMaxVerticalVelocity;
    private float savedAcceleration;
	private bool jumpButtonDown = false;
	private bool jumpButtonUp = false;
	private bool jetpackMoveButtonDown = false;
	private bool isJumping = false;
	private bool jetpackMouseButtonUp = false;

	private bool blockAndRegen = false;

	public float CurrentFuelPercentage {
		get {
			return fuel / maxFuel;
		}
	}
	
	public void AddModifier (string name, float val) {
		modifiers[name] = val;
	}

	public void RemoveModifier (string name) {
		if (modifiers.ContainsKey(name)) {
			modifiers.Remove(name);
		}
	}
	
	private void ApplyModifiers () {
		// With no modifiers the product stays 1, which restores the saved base values.
		float val = 1;
		foreach (float f in modifiers.Values) {
			val *= f;
		}
		
		acceleration = savedAcceleration * val;
		maxVerticalVelocity = savedMaxVerticalVelocity * val;
	}
	
	void Start () {
		playerInfo = GetComponentSafe<PlayerInfo>();
		rigidbodyMovement = GetComponentSafe<RigidbodyMovement>();
        savedAcceleration = acceleration;
    	savedMaxVerticalVelocity = maxVerticalVelocity;
	}
	
	void Update() {
		// Edges are OR-ed over every rendered frame and cleared at the end of FixedUpdate, so a
		// press between physics steps is not lost.
		jumpButtonDown |= PlayerInput.GetButtonDown("Jump");
		jumpButtonUp |= PlayerInput.GetButtonUp("Jump");
		jetpackMoveButtonDown |= Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D);
		jetpackMouseButtonUp |= PlayerInput.GetMouseButtonUp(1);
	}

	void FixedUpdate () {	
		// Releasing the right mouse button, or the jump button outside a ground jump, lifts the
		// empty-tank lockout.
		if (jetpackMouseButtonUp || (!isJumping && jumpButtonUp)){
			blockAndRegen = false;
		}
	
		// isJumping marks a jump taken from the ground. While it is set, holding jump does not
		// fire the jetpack.
		if (rigidbodyMovement.isGrounded && !isJumping) {
			isJumping = jumpButtonDown;
		}
		
		if (isJumping && jumpButtonUp) {
			isJumping = false;
		}
		
		// Jump-key thrust requires being airborne and not in a ground jump, while the right mouse
		// button thrusts in any state.
		usingJetpack = !rigidbodyMovement.isGrounded && !isJumping && PlayerInput.GetButton("Jump");
		usingJetpack = usingJetpack || PlayerInput.GetMouseButton(1);
		
		// Once the tank empties while thrusting, blockAndRegen keeps the jetpack off until the
		// release handled above.
		if ((usingJetpack && fuel <= 0) || blockAndRegen) {
			blockAndRegen = true;
			usingJetpack = false;
		}
				
		// Thrust is applied only below the vertical speed cap. At the cap with fuel left, neither
		// branch runs, so fuel is neither used nor regenerated.
		if (usingJetpack && rigidbody.velocity.y < maxVerticalVelocity && fuel > 0 && jetpackEnabled) {
			playerInfo.IsJetpackOn = true;
			rigidbody.AddForce(Vector3.up * acceleration);
			UseFuel();
		}
		else if (!usingJetpack || fuel <= 0) {
			RegenFuel();
			playerInfo.IsJetpackOn = false;
		}
		
		if (playerInfo.IsJetpackOn && jetpackMoveButtonDown){
			AudioController.Play("JetpackMove", transform);
		}
		
		// ApplyModifiers runs at the end, so modifier changes take effect on the next step's
		// force.
		ApplyModifiers();
		jumpButtonDown = false;
		jumpButtonUp = false;
		jetpackMoveButtonDown = false;
		jetpackMouseButtonUp = false;
	}

	void UseFuel () {
		regenerating = false;
		// The rates are per second: a usage rate of 10 empties 100 fuel in 10 seconds of thrust.
		fuel = Mathf.Clamp(fuel - fuelUsageRate * Time.deltaTime, 0, maxFuel);
	}
	
	void RegenFuel () {
		
		// process delay timing
		if ((fuel <= 0 && timer < delayTime) || (fuel > 0 && timer < releaseDelayTime && !regenerating)) {
			// Regeneration waits delayTime after the tank empties, or releaseDelayTime after a
			// partial use. For example, with delayTime 1 an empty tank waits one second of idle
			// steps. After that, regenerating stays true and timer resets, so refilling continues
			// without another wait.
			timer += Time.deltaTime;
		}
		else if (!usingJetpack) {
			// reset timer so next time regen must wait for delayTime
			timer = 0;
			regenerating = true;
			
			fuel = Mathf.Clamp(fuel + fuelRecoveryRate * Time.deltaTime, 0, maxFuel);
		}
	}

	void OnDisable () {
		if (playerInfo) {
			playerInfo.IsJetpackOn = false;
		}
	}
	
	/// <summary>
	/// Dying clears the jetpack flag, refills the tank, and makes the next partial use wait for
	/// releaseDelayTime again.
	/// </summary>
	void Death () {
		OnDisable();
		fuel = maxFuel;
		regenerating = false;
	}
}
