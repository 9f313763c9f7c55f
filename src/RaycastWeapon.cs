/*
 * Charged shot weapon. Pressing fire starts a charge that turns off the jetpack and slows
 * movement. Holding fire grows the charge, pulls the camera back and recolours the charge
 * particles; releasing fires through PrepareShoot. Switching the jetpack on mid-charge cancels the
 * charge and locks firing until both inputs are released. Each shot goes to every client as an RPC
 * with compressed position and direction. Every client spawns the laser bullet, but only the owner
 * sets its damage and raycasts. The charging flag is synced to remote clients.
 */
using UnityEngine;

public class RaycastWeapon : GenericWeapon {
	
	public float raycastDistance = 100;
	
	float startCameraZDistance;
	
	public ParticleSystem ChargeFX;
	public ParticleSystem ChargeCompleteFX;
	
	public float chargeVelocity = 1f;
	float shootChargeCounter;
	public float shootChargeTimer = 3f;
	public float shootDamageScale = 1.5f;
	public float movementReduction = 0.75f;
	public bool isChargingShot;
	public float maxCameraZDistance = -80;

	public Color chargeColor;
	public Color chargeColorFull;
	
	bool jetpackButtonHold;
	bool sniperButtonDown;
	bool sniperButtonHold;
	bool sniperLocked;
	bool jetpackLocked;
	bool canKillCheck;

	/// <summary>
	/// The counter is clamped to shootChargeTimer, so this ranges from 0 to 1: 1.5 of 3 gives 0.5.
	/// </summary>
	public float ChargeFactor
	{ get { return shootChargeCounter / shootChargeTimer;} }
	
	protected override void Awake() 
	{
		base.Awake();
		startCameraZDistance = GameCamera.instance.zPosition;
	}

	protected override void TryShoot() 
	{
		if(photonView.isMine)
		{
			// This is true only on the step when the button goes from up to down.
			sniperButtonDown = PlayerInput.GetMouseButton(0) != sniperButtonHold && sniperButtonHold == false;
			sniperButtonHold = PlayerInput.GetMouseButton(0);
            if (playerInfo != null)
            {
                jetpackButtonHold = playerInfo.IsJetpackOn;
            }

            if (sniperButtonDown && canShoot && CurrentAmmo > 0 && !sniperLocked)
			{
				if(playerInfo.IsJetpackOn == true)
				{
					jetpackLocked = true;
					playerInfo.IsJetpackOn = false;
					rootGameObject.GetComponentSafe<Jetpack>().jetpackEnabled = false;
				}
				BeginSFX();
				BeginCharge();
				return;
			}
			else if(jetpackButtonHold && !jetpackLocked)
			{
				if(isChargingShot == true)
				{
					sniperLocked = true;
					EndSFX();
					EndCharge();
				}
				return;
			}
			else if(!sniperButtonHold && !jetpackButtonHold)
			{
				ResetLocks();
			}
			
			if(sniperButtonHold && isChargingShot)
			{
				// With chargeVelocity 1 and shootChargeTimer 3, the charge fills after three
				// seconds of held fire.
				shootChargeCounter = Mathf.Clamp(shootChargeCounter += Time.fixedDeltaTime * chargeVelocity, 0, shootChargeTimer);
				
				float size = Mathf.Lerp(0.1f, 1.5f, ChargeFactor);
				float newDistance = Mathf.Lerp(startCameraZDistance, maxCameraZDistance, ChargeFactor);
				// Reaching 100 damage marks a kill-capable shot. Base 80 with scale 1.5 gets there
				// at ChargeFactor 0.5, while base 60 never does.
				bool newCanKillCheck = (int)(Damage * Mathf.Lerp(1, shootDamageScale, ChargeFactor)) >= 100;

				// Only the change from false to true sends the RPC, so the finish effect plays
				// once per charge.
				if(newCanKillCheck != canKillCheck && newCanKillCheck )
				{
					photonView.RPC("PlayChargeFinishedFeedback", PhotonTargets.All);
				}

				canKillCheck = newCanKillCheck;
				
				UpdateChargeFeedbackLocal(size, newCanKillCheck);
				GameCamera.instance.zPosition = newDistance;
			}
			else if(PlayerInput.GetMouseButtonUp(0) && isChargingShot)
			{
				EndSFX();
				gameObject.GetPhotonView().RPC("PlayWeaponFx", PhotonTargets.All);
				canKillCheck = false;
				EndCharge();
				PrepareShoot();
			}
		}
		else
		{
			// Remote clients only know the synced charging flag, so their particles are either
			// full size or hidden.
			UpdateChargeFeedbackRemote();
			if(playerInfo != null)
			{
				playerInfo.isShooting = false;
			}
		}
	}

	protected override void ShakeCamera() 
	{
		// An uncharged shot shakes at half strength, and a full charge shakes at the configured
		// amount.
		float newAmount = Mathf.Lerp(shakeProperties.shakeAmount * 0.5f, shakeProperties.shakeAmount, ChargeFactor); 
		GameCamera.instance.SetShake(new CameraShakeProperties(newAmount, shakeProperties.decreaseFactor));
	}
	
	void UpdateChargeFeedbackLocal(float size, bool canKill)
	{
		if(ChargeFX)
		{
            if (canKill) ChargeFX.startColor = chargeColorFull;
            else ChargeFX.startColor = chargeColor;
			ChargeFX.startSize = size;
		}
	}
	
	void UpdateChargeFeedbackRemote()
	{
		if(isChargingShot)
		{
			UpdateChargeFeedbackLocal(1, false);
		}
		else
		{
			UpdateChargeFeedbackLocal(0, false);
		}
	}
	
	[RPC]
	void PlayChargeFinishedFeedback()
	{
		ChargeCompleteFX.Play();
	}
	
	void BeginSFX()
	{
		if(rootGameObject.GetPhotonView().isMine )
		{
			AudioController.Play("SniperCharge", transform.parent);
			AudioController.Play("SniperLoop", transform.parent);
		}
	}
	
	void EndSFX()
	{
		ClearSFX();
		if(rootGameObject.GetPhotonView().isMine)
		{
			AudioController.Play("SniperOff");
		}
	}

	void ClearSFX()
	{
		if(rootGameObject.GetPhotonView().isMine)
		{
			AudioController.Stop("SniperCharge");
			AudioController.Stop("SniperLoop");
		}
	}

	void BeginCharge()
	{
		playerInfo.isShooting = true;
		isChargingShot = true;
		rootGameObject.GetComponentSafe<RigidbodyMovement>().AddModifier("SniperCharge", movementReduction);
		shootChargeCounter = 0;
	}
	
	void EndCharge()
	{
		if(rootGameObject.GetPhotonView().isMine)
		{
			rootGameObject.GetComponentSafe<RigidbodyMovement>().RemoveModifier("SniperCharge");
			GameCamera.instance.SetZPositionSmoothly(startCameraZDistance, 5);
		}
		isChargingShot = false;
		playerInfo.isShooting = false;
		UpdateChargeFeedbackLocal(0, false);
	}
	
	public override void onWeaponSwapOut()
	{
		base.onWeaponSwapOut();
		
		EndCharge();
		ClearSFX ();
	}
	
	public override void onWeaponSwapIn()
	{
		base.onWeaponSwapIn();
		ChargeFX.Clear ();
	}

	protected override void Shoot()
	{
		int id = PhotonNetwork.AllocateViewID();
		// The view ID is allocated once and sent in the RPC, so every client's bullet copy gets
		// the same ID.
		photonView.RPC("NetworkedBullet", PhotonTargets.All, id, Compressor.CompressPosition(shotSpot), Compressor.CompressDirection(aim.direction.normalized));
	}

	[RPC]
	void NetworkedBullet(int photonID, int pos, float dirAngle)
	{
		PlayWeaponSound();
		
		Vector2 decompPos = Compressor.DecompressPosition(pos);
		Vector2 decompDir = Compressor.DecompressDirection(dirAngle);
		
		GameObject newBullet = Instantiate(bulletModel, decompPos, Quaternion.identity) as GameObject;
		newBullet.GetPhotonView().viewID = photonID;
		SetBulletTeamLayer (newBullet);
		LaserBullet laserBullet = newBullet.GetComponentSafe<LaserBullet>();
		
		laserBullet.SetDistance(raycastDistance);
		laserBullet.SetDirection(decompDir);
		if(photonView.isMine)
		{
			// EndCharge runs before PrepareShoot but leaves shootChargeCounter untouched. The
			// damage therefore uses the charge reached: base 80 at full charge gives 120.
			int damage = (int)(Damage * Mathf.Lerp(1, shootDamageScale, shootChargeCounter / shootChargeTimer));
			laserBullet.SetDamage(damage);
			laserBullet.SetWeaponName(weaponSpriteName);
			laserBullet.SetThrowingPlayer(rootGameObject.GetPhotonView().viewID);
			laserBullet.RaycastShoot();
		}
	}
	void ResetLocks()
	{
		sniperLocked = false;
		jetpackLocked = false;
		Jetpack jetpack = rootGameObject.GetComponent<Jetpack>();
		if(jetpack != null)
		{
			jetpack.jetpackEnabled = true;
		}
	}

	void OnDisable()
	{
		// This turns the jetpack back on, so disabling the weapon mid-charge does not leave it
		// off.
		ResetLocks();
	}
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(isChargingShot);
		}
		else
		{
			isChargingShot = (bool)stream.ReceiveNext();
		}
	}
}
