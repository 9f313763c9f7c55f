/*
 * Ground jump for a rigidbody player with a shortened hop on early release. Update latches button
 * edges, and FixedUpdate applies the jump impulse and then clears them. Releasing jump within
 * fpsLimit physics steps of a jump pushes the player down once. A landing sound plays when the
 * player goes from airborne to grounded.
 */
using UnityEngine;

public class Jump : BaseBehaviour {
	
	public float jumpSpeed = 23;
	public int fpsLimit = 8;
	public bool resetVelocity = true;

	private RigidbodyMovement rigidbodyMovement;
	private bool jumpBtn = false;
	private bool jumping = false;
	private bool jumpRelease = false;
	private int fpsCounter = 0;
	private int landingCounter = 0;
	private bool landed = true;
	
	/// <summary>
	/// The landing sound plays only on the change from airborne to grounded.
	/// </summary>
	private bool Landed {
		get {
			return landed;
		}
		
		set {
			if (value != landed) {
				if (value == true){
					PlayLandSound();
				}
				landed = value;
			}
		}
	}

	void Start () {
		rigidbodyMovement = GetComponentSafe<RigidbodyMovement>();
	}
	
	private bool jumpButtonDown = false;
	private bool jumpButtonUp = false;
	
	void Update () {
		jumpButtonDown |= PlayerInput.GetButtonDown("Jump");
		jumpButtonUp |= PlayerInput.GetButtonUp("Jump");
	}
	
	void FixedUpdate () {
		
		if (fpsCounter < 20) { 	//reset the counter variable to workaround the overflow
			// The cap keeps the counter at 20 or below, except for the 200 set after a cut, which
			// stays above fpsLimit until the next jump.
			fpsCounter ++;
		}
		
		//jumping
		if(rigidbodyMovement.isGrounded && jumpButtonDown && !jumping) {
			// Starting a jump clears any earlier release, so only a release during this jump can
			// shorten it.
			fpsCounter = 0;
			jumpBtn = true;
			jumping = true;
			jumpRelease = false;
		}
		
		if (jumping) {
			// jumpButtonDown is a one-step edge, so jumping usually clears on the next step.
			if (!jumpButtonDown || rigidbodyMovement.isGrounded) {
				jumping = false;
			}
		}
		
		if (jumpButtonUp) {
			jumpRelease = true;
		}
		
		if(rigidbodyMovement.isGrounded) {
			Landed = true;
			if(jumpBtn) {
				if(resetVelocity) {
					// A VelocityChange of minus the vertical speed zeroes it, so every jump starts
					// from the same vertical speed.
					rigidbody.AddForce(-Vector3.up * rigidbody.velocity.y, ForceMode.VelocityChange);
				}
				//Apply Jump
				rigidbody.AddForce(Vector3.up * jumpSpeed, ForceMode.Impulse);
				AudioController.Play("Jump");
				jumpBtn = false;
			}
		} else {
			Landed = false;
			
			//Apply little impulse
			if(jumpRelease && fpsCounter < fpsLimit) { 
				// With the defaults, a release within 8 steps applies a downward impulse of 23/3,
				// about 7.67. Setting the counter to 200 keeps the cut from repeating.
				rigidbody.AddForce(-Vector3.up * (jumpSpeed / 3), ForceMode.Impulse);
				fpsCounter = 200;
			}
		}
		jumpButtonDown = false;
		jumpButtonUp = false;
	}
	
	private void PlayLandSound () {
		AudioController.Play("Land", transform);
	}
}
