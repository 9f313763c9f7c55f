using UnityEngine;
using System.Collections;

/// <summary>
/// Physics-driven side-scrolling movement: input, friction, ground detection by three downward
/// rays, extra gravity and speed caps, all applied in FixedUpdate.
/// </summary>
public class RigidbodyMovement : BaseBehaviour 
{
	public float acceleration = 1.6f;
	public float airDampening = 0.6f;
	public float slideSpeed = 0.9f;
    public float maxHorizontalSpeed = 11f;
	public float maxVerticalSpeed = 25f;
	public float isGroundedDelayPlataform = 0.05f;
	public float airControl = 0.8f; 		//Level of control that can be exerted on the player at a time that he is in the air.
	public bool isGrounded = true;			//Current Grounded state.
	public float gravity = 20;
	public float slideAmount = 0.9f;
	public bool canWalk = true;
	public float wallDistance = 0.5f;
	public float jumpVelocity = 30f;
	public float jumpControl = 0.1f;
	public float groundDistance = 2.2f;
	public float wallDamping;
	public bool isSliding = false;
	public bool isJumping = false;
	
	private Transform    body;
	private float        colliderHalfHeight;		//The distance between the center of a player to the edge of his collider. (Used to detect if the player has collided).
	public Vector3 	     dir;
	private float 		 savedAcceleration;
	private float 		 savedMaxHorizontalSpeed;
	private float 		 savedMaxVerticalSpeed;
	private bool 		 useFriction = true;
	private PlayerInfo   info;
	private float 		 tempAxisX = -2f;
	private float        targetRotation;
	private Vector3      savedPosition;

	/// <summary>
	/// Speed multipliers keyed by name; adding the same name again replaces the old value rather
	/// than stacking.
	/// </summary>
	private Hashtable modifiers = new Hashtable();

    public void AddModifier(string name, float val)
    {
        modifiers[name] = val;
    }

	public void RemoveModifier(string name)
	{
		if(modifiers.ContainsKey(name))
		{
			modifiers.Remove(name);
		}
	}

	/// <summary>
	/// Multiplies every modifier together and rescales from the values saved in Start, so removing
	/// a modifier restores the base speed. With 1.5 and 0.5 the total is 0.75: horizontal speed and
	/// acceleration drop to 75%, while vertical speed stays at 100% because of the Max(1, ...).
	/// </summary>
	private void ApplyModifiers()
	{
		float totalModifier = 1f;

		foreach (float val in modifiers.Values)
		{
			totalModifier *= val;
		}

		// Vertical cap is only ever raised, never lowered, by modifiers.
		maxVerticalSpeed = savedMaxVerticalSpeed * Mathf.Max(1, totalModifier);
		maxHorizontalSpeed = savedMaxHorizontalSpeed * totalModifier;
		acceleration = savedAcceleration * totalModifier;
	}

	private void Start () 
	{
		body = transform.FindChild("PlayerBody");
		colliderHalfHeight = body.collider.bounds.extents.y;
		dir = Vector3.zero;
		
		// Base values must be captured before the first FixedUpdate, since ApplyModifiers
		// overwrites the public fields every step.
		savedAcceleration = acceleration;
		savedMaxHorizontalSpeed = maxHorizontalSpeed;
		savedMaxVerticalSpeed = maxVerticalSpeed;

		info = this.GetComponentSafe<PlayerInfo>();
	}

	/// <summary>
	/// Modifiers are reapplied at the start of every step, so editing acceleration or the max
	/// speeds at runtime is overwritten.
	/// </summary>
	private void FixedUpdate () //FixedUpdate deals with physics so we use it for acting on player input for movement.
	{
		ApplyModifiers();

		//////////////// PLAY FOOTSTEPS SOUNDS
		if (isGrounded) {
						if (Mathf.Abs (rigidbody.velocity.x) > 5f) {
								AudioController.Play ("Footsteps", transform);
								// Faster running shortens the gap between footstep sounds: 0.15 s
								// above 26 units/s, 0.25 s between 5 and 26.
								if (Mathf.Abs (rigidbody.velocity.x) > 26f) {
										AudioController.GetAudioItem ("Footsteps").MinTimeBetweenPlayCalls = 0.15f;
								} else {
										AudioController.GetAudioItem ("Footsteps").MinTimeBetweenPlayCalls = 0.25f;
								}
						} 
				}
		////////////////


		float axisX = PlayerInput.GetAxis("Horizontal");
		//Apply a force that attempts to stop player from moving when no horizontal input is being felt and the player is on the ground.
		if (isGrounded && tempAxisX != 0 && axisX == 0)
		{
			// Fires only on the first step after horizontal input is released, since tempAxisX
			// holds the previous step's axis; it also cancels vertical velocity.
			rigidbody.AddForce(new Vector3( (-rigidbody.velocity.x*0.8f), -rigidbody.velocity.y, 0f), ForceMode.VelocityChange);
		}
		tempAxisX = axisX;
		// Ongoing ground friction is skipped during knockback and while Accelerate is pushing the
		// player.
		if(isGrounded && axisX == 0 && !info.isKnockback && useFriction)
		{
			rigidbody.AddForce(Vector3.right*(-rigidbody.velocity.x*0.8f), ForceMode.VelocityChange);
		}
		
		dir = Vector3.right * axisX;
		
		if (!canWalk)
		{
			dir = Vector3.zero;
		}
		else if (isJumping)
		{ 
			dir *= jumpControl;
		}

		// Jumping control reduction ends once grounded or once horizontal speed falls under
		// jumpVelocity.
		if (Mathf.Abs(rigidbody.velocity.x) < jumpVelocity || isGrounded)
		{
			isJumping = false;
		}
		
		float speed = Mathf.Abs(rigidbody.velocity.x);
		float finalAcceleration = acceleration;
		
		// Acceleration fades to zero as speed in the same direction nears maxHorizontalSpeed; at
		// 5.5 of 11 it is halved. Input against the current motion keeps full acceleration.
		if(Mathf.Sign(dir.x) == Mathf.Sign(rigidbody.velocity.x))
		{
			finalAcceleration *= 1-Mathf.Clamp(speed/maxHorizontalSpeed, 0f, 1f);
		}
		
		if (!isGrounded)
		{
			finalAcceleration *= airControl;
		}

		rigidbody.AddForce(dir * finalAcceleration, ForceMode.Impulse);
		
		Ray groundRay1 = new Ray(transform.position, -transform.up); //This ray checks if the player is standing on the ground.
        Ray groundRay2 = new Ray(transform.position + new Vector3(body.gameObject.collider.bounds.extents.x/2, 0, 0), -transform.up); // this ray check if player is standing on the ground, but it's a bit to the right
        Ray groundRay3 = new Ray(transform.position + new Vector3(-body.gameObject.collider.bounds.extents.x/2, 0, 0), -transform.up); // this ray check if player is standing on the ground, but it's a bit to the left
		
		int mask = GetLayerMask("Environment") | GetLayerMask("PlayerBlock");

		bool wasGrounded = isGrounded;
		RaycastHit hit;
		// Ray order matters: if the centre ray hits anything within 500 units, the side rays are
		// never tried, even if that hit is too far to count as ground.
		if (Physics.Raycast(groundRay1, out hit, 500f, mask))
        {
            if (hit.distance <= groundDistance + colliderHalfHeight)
            {
                isGrounded = true;
            }
            else isGrounded = false;
        }
        else if (Physics.Raycast(groundRay2, out hit, 500f, mask))
        {
            if (hit.distance <= groundDistance + colliderHalfHeight)
            {
                isGrounded = true; //The ray succeded and the player is grounded.
            }
            else
                isGrounded = false;
        }
        else if (Physics.Raycast(groundRay3, out hit, 500f, mask))
        {
            if (hit.distance <= groundDistance + colliderHalfHeight)
            {
                isGrounded = true; //The ray succeded and the player is grounded.
            }
            else
                isGrounded = false;
        }
		else
		{
			isGrounded = false;
		}

		// OnGround/OnAir are broadcast only on a change of state, not every step.
		if(wasGrounded != isGrounded)
		{
			if( isGrounded)
			{
				BecomeGrounded();
			}
			else
			{
				BecomeFlying();
			}
		}

    	if (!isGrounded)
    	{
    		rigidbody.AddForce(-Vector3.up*gravity, ForceMode.Acceleration); //If the player is not grounded, push them down so that they do not fly away.
    	}

    	// Past the vertical cap, the engine gravity is cancelled for the step; the extra gravity
    	// above still applies.
    	if (rigidbody.velocity.y < -maxVerticalSpeed)
    	{
    		rigidbody.AddForce(-Physics.gravity, ForceMode.Acceleration);
    	}

	}

	private void DoRespawn()
	{
		rigidbody.velocity = Vector3.zero;
	}
	
	/// <summary>
	/// Only pushes off Environment-layer walls while airborne.
	/// </summary>
	private void OnCollisionEnter(Collision col)
	{
		//stop the player from trying to push up a wall - results in the player walking on the wall instead of stopping.
		if (col.gameObject.layer == LayerMask.NameToLayer("Environment") && !isGrounded)
			rigidbody.AddForce(-Vector3.right * rigidbody.velocity.x, ForceMode.VelocityChange);
    }
	
	private void BecomeGrounded()
	{
		rigidbody.drag = 0f;
		gameObject.BroadcastMessage("OnGround", SendMessageOptions.DontRequireReceiver);
	}

	private void BecomeFlying()
	{
		rigidbody.drag = airDampening;
		gameObject.BroadcastMessage("OnAir", SendMessageOptions.DontRequireReceiver);
	}
	
	public void StartIsJumpingCoroutine()
	{
		StartCoroutine("IsJumping");
	}
	
	/// <summary>
	/// Keeps isJumping set while horizontal speed stays at or below 35; the flag is also set once
	/// more when the loop exits.
	/// </summary>
	private IEnumerator IsJumping()
	{
		while (Mathf.Abs(rigidbody.velocity.x) <= 35f)
		{
			isJumping = true;
			yield return 0;
		}
		
		isJumping = true;
	}
	
	public void Accelerate(Vector3 direction, float power, float limitVelocity)
	{
		StartCoroutine(AccelerateSync(direction, power, limitVelocity));
	}
	
	/// <summary>
	/// Walking and friction are disabled until velocity magnitude reaches limitVelocity; if it
	/// never does, the coroutine keeps pushing and walking stays off.
	/// </summary>
	private IEnumerator AccelerateSync(Vector3 direction, float power, float limitVelocity)
	{
		while(transform.root.rigidbody.velocity.magnitude < limitVelocity)
		{
			useFriction = false;
			canWalk = false;
			rigidbody.AddForce(direction * power, ForceMode.Acceleration);
			yield return 0;
		}
		
		canWalk = true;
		useFriction = true;
	}
	
	/// <summary>
	/// Draws the three ground rays at the length that counts as grounded.
	/// </summary>
	private void OnDrawGizmos()
	{
		Transform body = transform.FindChild("PlayerBody");
        Ray groundRay2 = new Ray(transform.position + new Vector3(body.gameObject.collider.bounds.extents.x/2, 0, 0), -transform.up); // this ray check if player is standing on the ground, but it's a bit to the right
        Ray groundRay3 = new Ray(transform.position + new Vector3(-body.gameObject.collider.bounds.extents.x/2, 0, 0), -transform.up);
        Ray groundRay1 = new Ray(transform.position, -transform.up);
		float raylength = groundDistance + colliderHalfHeight;
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawRay(groundRay2.origin, groundRay2.direction * raylength);
		Gizmos.DrawRay(groundRay3.origin, groundRay3.direction * raylength);
		Gizmos.DrawRay(groundRay1.origin, groundRay1.direction * raylength);
		
	}
}
