/*
 * Drives a character's Animator from movement, grounding, head orientation, jetpack, fear and
 * weapon state, and shares the movement part over Photon. On the owning client, FixedUpdate
 * measures velocity and reads grounded, orientation and jump into the current* fields.
 * OnPhotonSerializeView sends those fields from the owner and writes them into the same fields on
 * other clients. Update pushes them to the Animator every frame on every client, while idle,
 * disarmed and weapon type are worked out locally on each client.
 */
using UnityEngine;

/// <summary>
/// Animation parameters.
/// </summary>
public class AnimationParameters : BaseBehaviour
{
	public Animator anim;
	public RigidbodyMovement rbm;
	public HeadRotationController headController;
	public PlayerInfo playerInfo;
	public IK ikScript;
	public WeaponChooser weaponChooser;
	public bool currentIkState;
	public Vector3 currentVelocity;
	public Vector3 lastPos;
	public bool jump;
	public bool isGrounded;
	public int currentOrientation;
	public bool currentJump;
	public bool currentIsGrounded;
	public bool isIdle;
	public bool isDisarmed;
	public float timer;
	public float weaponType;
	
	public void Start()
	{
		// get components
		rbm = transform.root.gameObject.GetComponentSafe<RigidbodyMovement>();
		playerInfo = transform.root.gameObject.GetComponentSafe<PlayerInfo>();
		anim = GetComponent<Animator>();
		anim.SetLayerWeight(1, 1f);
		anim.SetLayerWeight(3, 1f);
		headController = transform.root.gameObject.GetComponentSafe<HeadRotationController>();
		weaponChooser = transform.root.gameObject.GetComponentInChildren<WeaponChooser>();
		ikScript = this.GetComponentSafe<IK>();
		ikScript.ikActive = true;
	}

	void FixedUpdate()
	{
		isDisarmed = playerInfo.isFeared;
		weaponType = weaponChooser.currentWeaponType;

		CheckIdle();

		if (this.gameObject.GetPhotonView().isMine)
		{
			// Velocity is the root's displacement since the previous fixed step divided by the
			// step time, e.g. 0.1 units over a 0.02 s step gives 5 units/s.
			currentVelocity = (transform.root.position - lastPos) / Time.deltaTime;
			lastPos = transform.root.position;
			currentIsGrounded = rbm.isGrounded;
			currentOrientation = headController.orientation;
			currentJump = rbm.isGrounded && PlayerInput.GetButtonDown("Jump");
		}
	}

	void Update()
	{
		// set parameters based on photon stream
		anim.SetFloat("VelocityX", currentVelocity.x * currentOrientation);
		anim.SetBool("JumpUp", currentJump);
		anim.SetBool("IsGrounded", currentIsGrounded);
		anim.SetBool("IsJetpackOn", playerInfo.isJetpackOn);
		anim.SetBool("IsIdle", isIdle);
		anim.SetBool("IsDisarmed", isDisarmed);
		anim.SetFloat("WeaponType", weaponType);
	}

	/// <summary>
	/// Raises the photon serialize view event.
	/// </summary>
	/// <param name="stream">Stream.</param>
	/// <param name="info">Info.</param>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		Vector3 vel = Vector3.zero;
		bool ikState = false;
		int orientation = 0;
		if (stream.isWriting)
		{
			vel = currentVelocity;
			orientation = currentOrientation;
			isGrounded = currentIsGrounded;
			jump = currentJump;
			ikState = currentIkState;
			
			// Values are written in the same order the reading branch reads them; changing one
			// order without the other puts values into the wrong fields.
			stream.Serialize(ref vel);
			stream.Serialize(ref orientation);
			stream.Serialize(ref isGrounded);
			stream.Serialize(ref jump);
			stream.Serialize(ref ikState);			
		} 
		else
		{
			stream.Serialize(ref vel);
			stream.Serialize(ref orientation);
			stream.Serialize(ref isGrounded);
			stream.Serialize(ref jump);
			stream.Serialize(ref ikState);
			
			currentVelocity = vel;
			currentOrientation = orientation;
			currentIsGrounded = isGrounded;
			currentJump = jump;
			currentIkState = ikState;
		}
	}

	/// <summary>
	/// Timer for transition to idle.
	/// </summary>
	void CheckIdle()
	{
		// Any step with horizontal input resets the timer to 0.03 s, and idle turns on only once
		// it has run out. With 0.02 s steps, the timer goes 0.03, 0.01, -0.01, so IsIdle becomes
		// true on the second step without input.
		timer -= Time.deltaTime;

		if (rbm.dir.x != 0) //move = true
		{
			isIdle = false;
			timer = 0.03f;
		} 
		else if (timer <= 0) //move = false from 0.03s
		{
			isIdle = true;
		}
	}
}
