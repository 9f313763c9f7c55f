/*
 * A beam weapon whose single ContinuousBullet is switched on and off across the network instead of
 * spawning projectiles. On the owner, TryShoot checks the mouse button and ammo, plays the weapon
 * effect and sets the beam's team layer. Shoot broadcasts ActivateBullet, which enables the beam
 * on every client, starts a looping sound, and on the owner applies damage through the beam.
 * Letting go of the button makes LateUpdate broadcast DeactivateBullet. SpendAmmo drains ammo in
 * proportion to firing time instead of per shot.
 */
using UnityEngine;

public class ContinuousWeapon : GenericWeapon {
	
	public float raycastDistance = 100.0f;
	public int numberOfReflections = 1;
	public float angleThreshold = 10.0f;
	
	public ContinuousBullet weaponBullet;
	
	/// <summary>
	/// -1 marks that no time has been measured since the beam was last deactivated.
	/// </summary>
	private float lastTimeTick = -1;
	private float ammoSpending;
	
	private bool isShooting = false;

	private AudioObject raygunSound;
	
	protected override void Awake () {
		base.Awake();

		weaponBullet.SetDistance(raycastDistance);
		weaponBullet.SetWeaponName(weaponSpriteName);
		weaponBullet.SetReflections(numberOfReflections);
		weaponBullet.SetThrowingPlayer(rootGameObject.GetPhotonView().photonView.viewID);
		// Called locally rather than by RPC, so every instance starts with the beam hidden and the
		// timing reset.
		DeactivateBullet();
	}

	void LateUpdate() {
		//Force shoot deactivation
		if (photonView.isMine && !Input.GetMouseButton(0) && isShooting) {
			photonView.RPC("DeactivateBullet", PhotonTargets.All);
		}
	}
	
	/// <summary>
	/// Accumulates elapsed firing time times ammoModifier and takes one round per whole unit. For
	/// example, with ammoModifier 5 and calls 0.1 s apart, each call adds 0.5, so one round goes
	/// every second call. The first call after deactivation only records the time, and any fraction
	/// carries over.
	/// </summary>
	protected override void SpendAmmo() {
		
		if (lastTimeTick > 0) {
			ammoSpending += (Time.time - lastTimeTick) * ammoModifier;
		}
		lastTimeTick = Time.time;
		
		if (ammoSpending >= 1.0f) {
			CurrentAmmo = CurrentAmmo - 1;
			ammoSpending -= 1;
		}
		
	}

	protected override void TryShoot() {
		if (photonView.isMine) {
			if (PlayerInput.GetMouseButton(0) && CurrentAmmo > 0) {
				playerInfo.isShooting = true;
				
				gameObject.GetPhotonView().RPC("PlayWeaponFx", PhotonTargets.All);
				
				SetBulletTeamLayer(weaponBullet.gameObject);
				PrepareShoot();

			} else {
				// playerInfo is checked here before use, unlike on the firing branch above.
				if (playerInfo != null) {
				  	playerInfo.isShooting = false;
			  	}
			}
		}
	}

	/// <summary>
	/// Starts the loop only if none is playing, so repeated ActivateBullet calls do not stack
	/// sounds.
	/// </summary>
	private void BeginSFX() {
		if (raygunSound == null || !raygunSound.IsPlaying()) {
			raygunSound = AudioController.Play("Raygun", transform.root);
		}
	}
	
	private void EndSFX() {
		// Fades out over 0.3 s, then drops the reference so the next BeginSFX starts a new loop.
		if (raygunSound) {
			raygunSound.Stop(0.3f);
		}
		raygunSound = null;
	}

	public override void onWeaponSwapOut() {
		// Clear wallHit fx
		weaponBullet.hitFx.Clear();
		EndSFX();
		base.onWeaponSwapOut();
	}

	public override void onWeaponSwapIn() {
		weaponBullet.hitFx.Clear();
		base.onWeaponSwapIn();
	}
	
	protected override void Shoot() {
		photonView.RPC("ActivateBullet", PhotonTargets.All);
	}

	[RPC]
	void ActivateBullet()	{
		weaponBullet.gameObject.SetActive(true);
		
		// Calling it once more just to activate the raycast
		if (photonView.isMine) {
			weaponBullet.SetDamage(Damage);
			weaponBullet.DoDamage();
		}
		
		BeginSFX();
		isShooting = true;
	}
	
	[RPC]
	void DeactivateBullet() {
		EndSFX();
		weaponBullet.gameObject.SetActive(false);
		isShooting = false;
		lastTimeTick = -1;
	}
	
	/// <summary>
	/// Also switches the beam off on every client so it does not stay visible after the weapon is
	/// disabled.
	/// </summary>
	public override void DisableWeapon() {
		base.DisableWeapon();
		photonView.RPC("DeactivateBullet", PhotonTargets.All);
	}

	// forgot to call some functions caused audio to "owned" by the player even when he dies #lame
	void OnDisable() {
		// Stop the loooper!
		if (raygunSound) {
			raygunSound.Stop(0.3f);
		}
	}
}
