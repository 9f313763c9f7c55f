/*
 * Passive item that freezes the player in ice while active: invincible, kinematic rigidbody,
 * paused animator, with input, weapons and head rotation blocked on the owning client. Activation
 * also heals by 100 through an owner-sent RPC. The owner breaks out by pressing ActivatePowerUp,
 * which calls Deactivate on every client through the BreakIcePrison RPC. RemoveEffect undoes each
 * change and plays the shatter effect.
 */
using UnityEngine;

public class ITM_IcePrison : ITM_PassiveItem 
{
	public GameObject freezeObject;
	public ParticleSystem breakFx;
	public Animator animator;

	private float timeActivated;

	private PlayerInfo playerInfo;
	private HeadRotationController rotation;
	private WeaponChooser weaponChooserScript;

	void Start () 
	{
		playerInfo = rootGameObject.GetComponentInChildrenSafe<PlayerInfo> ();
		rotation = rootGameObject.GetComponentSafe<HeadRotationController>();
		weaponChooserScript = rootGameObject.GetComponentInChildrenSafe<WeaponChooser> ();
		
		freezeObject.SetActive (false);
	}

	void Update ()
	{
		if(activated)
		{
			// Presses in the first 0.5 s after ApplyEffect resets timeActivated are ignored.
			if(photonView.isMine && Input.GetButtonDown("ActivatePowerUp") && timeActivated > .5f)
			{
				photonView.RPC("BreakIcePrison", PhotonTargets.All);
			}
			
			timeActivated += Time.deltaTime;
		}
	}

	public override void ApplyEffect ()
	{
		base.ApplyEffect ();

		playerInfo.IsInvencible = true;
		rootGameObject.rigidbody.isKinematic = true;
		freezeObject.SetActive(true);
		animator.speed = 0;
		
		if(photonView.isMine)
		{
			PlayerInput.BlockInput ();
			weaponChooserScript.DisableWeapons();
			rotation.enabled = false;
		}

		timeActivated = 0;

        AudioController.Play("IcePrison_Activate", transform.position);

        // The owner sends the heal to all clients, once.
        if(photonView.isMine)
            rootGameObject.GetPhotonView().RPC("IncreaseHealth", PhotonTargets.All, 100);
        // Unlike the heal RPC, this sound plays on every client that applies the effect.
        AudioController.Play("HealthPickup", transform);
	}
	
	public override void RemoveEffect ()
	{
		base.RemoveEffect ();
		
		playerInfo.IsInvencible = false;

		if(photonView.isMine)
		{
			rotation.enabled = true;
			weaponChooserScript.EnableWeapons();
			PlayerInput.UnblockInput();
		}

		breakFx.Simulate(0);
		breakFx.Play();

		animator.speed = 1;
		freezeObject.SetActive(false);
		rootGameObject.rigidbody.isKinematic = false;
	}

	[RPC]
	void BreakIcePrison()
	{
		Deactivate();
	}
}
