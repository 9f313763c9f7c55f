/*
 * Base weapon that subclasses extend through Shoot. Each physics step counts down a fire cooldown;
 * once the cooldown has run out and the weapon is enabled, it polls the owner's fire button. A
 * shot spends ammo, plays effects on every client by RPC, shakes the camera and calls Shoot. Every
 * frame the owner turns the weapon body toward the aim. While IK is active, each physics step also
 * offsets the inner Weapon child by the weapon's roll. Ammo and damage are stored
 * SecurityUtil-encoded behind properties.
 */
using UnityEngine;

public class GenericWeapon : BaseBehaviour {
	
	public enum WeaponType
	{
		basic,
		assault,
		shotgun,
		launcher,
		continuous,
		rocket,
		sniper
	};

	public WeaponType weaponType = WeaponType.assault;
	public string weaponName;
	public string weaponSpriteName;

	public CameraShakeProperties shakeProperties;
	public string weaponSoundEvent = "SoundEvent";

	public bool isAvailable;
	public bool isAlwaysAvailable;
	public bool isInfinity;
	
	public GameObject bulletModel;
	public IK ik;
	public GameObject baseJoint;
	public GameObject barrelJoint;
	public GameObject projectileSpot;
	
	public Vector3 weaponAdjustmentFinalPositionCenter;
	public Vector3 weaponAdjustmentFinalPositionUp;
	public Vector3 weaponAdjustmentFinalPositionDown;

	[SerializeField]
	int damage = 10;

	[SerializeField]
	int ammo;
	[SerializeField]
	int ammoMax;
	[SerializeField]
	int currentAmmo = 0;
	protected float ammoModifier = 1;

	public float fireRate;
	protected bool canShoot = true;
	protected bool weaponEnabled = true;

	protected GameObject playerBody;
	protected GameObject weaponBody;
	protected GameObject weaponAdjustment;

	protected float timer = 0;
	
	public Aim aim;
	protected PlayerInfo playerInfo;
	protected HeadRotationController hrc;
	
	public ParticleSystem FireFx;
	
	protected int defaultDamage = 0;
	
	protected Animation weaponAnimation;
	protected GameObject effectsManager;

	TeamController teamController;

	#region props
	/// <summary>
	/// After Awake the backing fields hold SecurityUtil.Encrypt output, so read and write them only
	/// through these properties.
	/// </summary>
	public int Ammo
	{ 
		get { return SecurityUtil.Decrypt(ammo);} 
		set { ammo = SecurityUtil.Encrypt(value);}
	}
	public int AmmoMax 
	{	
		get { return SecurityUtil.Decrypt(ammoMax);} 
		set { ammoMax = SecurityUtil.Encrypt(value);}
	}
	
	public int CurrentAmmo 
	{ 
		get { return SecurityUtil.Decrypt(currentAmmo);} 
		set { currentAmmo = SecurityUtil.Encrypt(value);}
	}
	
	public int Damage
	{
		get { return SecurityUtil.Decrypt(damage); }
		set { damage = SecurityUtil.Encrypt(value); }
	}

	/// <summary>
	/// This is the share of the cooldown still left. For example, with fireRate 5 and timer 0.1 the
	/// result is 0.5.
	/// </summary>
	public float FireRateCooldown
	{
		get { return timer * fireRate; }
	}
	
	public float FireRateTimer
	{
		get { return timer; }
		set { timer = value; }
	}
	
	Vector3 wallShotTestOrigin { get { return playerBody.transform.position; } }
	
	Vector3 wallShotTestDir { get { return (projectileSpot.transform.position - wallShotTestOrigin).normalized; } }
	
	float wallShotTestDistance { get { return (projectileSpot.transform.position - wallShotTestOrigin).magnitude; } }
	
	#endregion

	
	protected virtual void Awake() {
		// Inspector values arrive raw, and writing them back through the setters stores them
		// encoded, so Awake must run only once per instance.
		Damage = damage;
		Ammo = ammo;
		// The inspector ammoMax is ignored. The cap is twice the reload size, so Ammo 30 gives
		// AmmoMax 60.
		AmmoMax = Ammo * 2;
		CurrentAmmo = currentAmmo;
		defaultDamage = Damage;
		
		aim = rootGameObject.GetComponentSafe<Aim>();
		playerInfo = rootGameObject.GetComponent <PlayerInfo>();
		hrc = rootGameObject.GetComponentSafe<HeadRotationController>();
		ik = rootGameObject.GetComponentInChildren<IK>();

		playerBody = rootGameObject.transform.Find("PlayerBody").gameObject;
		weaponBody = gameObject;
		weaponAdjustment = transform.Find("Weapon").gameObject;
		weaponAnimation = GetComponentInChildren<Animation>();
		effectsManager = GameObject.Find("EffectsManager");
		teamController = rootGameObject.GetComponentSafe<TeamController>();
	}
	
	void Update() 
	{
		if(isAlwaysAvailable) isAvailable = true;

		if(weaponBody && this.gameObject.GetPhotonView().isMine && weaponEnabled)
		{
			Vector3 horizontalView = hrc.orientation * Vector3.forward;
			// The up vector is the cross product of the horizontal view and the aim direction. The
			// weapon therefore keeps the head's heading while rolling toward where the player
			// aims.
			weaponBody.transform.rotation = Quaternion.LookRotation(horizontalView, Vector3.Cross(horizontalView, aim.direction));
		}
	}
	
	public Vector3 shotSpot
	{
		get 
		{
			Ray ray = new Ray(wallShotTestOrigin, wallShotTestDir);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, wallShotTestDistance, GetLayerMask("Environment")))
			{
				// If a wall lies between the body and the muzzle, the spawn point is placed one
				// unit back from the hit, so the shot stays on the player's side.
				return hit.point - wallShotTestDir;
			}
			return projectileSpot.transform.position;
		}
	}
	
	public bool IsAmmoMax()
	{
		return CurrentAmmo == AmmoMax;
	}
	
	public void ReloadNow()
	{
		// This refills to Ammo, while IncreaseAmmo may go up to AmmoMax.
		CurrentAmmo = Ammo;
	}

	public void IncreaseAmmo(int ammo)
	{
		// The sum is clamped into 0..AmmoMax. For example, 50 + 20 with a cap of 60 gives 60, and
		// negative amounts stop at 0.
		CurrentAmmo = Mathf.Clamp(ammo + CurrentAmmo, 0, AmmoMax);
	}

	public void SetAmmoModifier(float val)
	{
		ammoModifier = val;
	}
	
	public virtual void onWeaponSwapOut()
	{
		if(gameObject.GetPhotonView().isMine)
		{
			playerInfo.isShooting = false;
		}
	}
	
	public virtual void onWeaponSwapIn()
	{
		FireFx.Stop();
		FireFx.Clear ();
	}
	
	void FixedUpdate() 
	{
		WeaponAdjustment();
		
		// No shot is polled while the cooldown runs, including the step in which it reaches zero.
		if(timer > 0)
		{ 
			timer -= Time.deltaTime;
			if(timer <= 0) 
			{
				canShoot = true;
			}
		}
		else if(weaponEnabled) TryShoot();
	}
	
	protected virtual void TryShoot()
	{
		if(photonView.isMine && PlayerInput.GetMouseButton(0) && canShoot && CurrentAmmo > 0)
		{
			playerInfo.isShooting = true;
			gameObject.GetPhotonView().RPC("PlayWeaponFx", PhotonTargets.All);
			
			PrepareShoot();
		}
		else if(playerInfo != null)
		{
			playerInfo.isShooting = false;
		}
	}

	protected virtual void SpendAmmo()
	{
		// The cast truncates, so any modifier in (0, 1] still spends one round: 10 - 0.5 = 9.5
		// becomes 9. A modifier of 2 spends two.
		CurrentAmmo = (int)(CurrentAmmo - 1 * ammoModifier);
	}
	
	public void PrepareShoot()
	{
		if(!isInfinity)
		{
			SpendAmmo();
		}
		canShoot = false;

		ShakeCamera();
		Shoot();

		// Adding instead of assigning keeps any overshoot, so timer -0.005 with fireRate 5 becomes
		// 0.195. fireRate must be non-zero.
		timer += 1/fireRate;
	}

	protected virtual void ShakeCamera()
	{
		GameCamera.instance.SetShake(shakeProperties);
	}
	
	protected virtual void Shoot()
	{}

	void Respawn() 
	{
		ReloadNow();
	}
	
	protected void PlayWeaponSound()
	{
		if( weaponSoundEvent == string.Empty ) 
				return;
		AudioController.Play(weaponSoundEvent, transform.parent);
	}
	
	protected void PlayWeaponAnimation()
	{
		if(weaponAnimation) weaponAnimation.Play();
	}
	
	[RPC]
	protected void PlayWeaponFx()
	{
		PlayWeaponSound();
		PlayWeaponAnimation();
		if(FireFx)
		{
			FireFx.Simulate(0f);
			FireFx.Play();
		}
	}
	
	public void StopWeaponFx()
	{
		if(FireFx) FireFx.Stop();
	}
	
	protected void ShootFeedback()
	{
		// Hit feedback plays directly when this client owns the root; otherwise it is requested
		// from the owner by RPC.
		if(rootGameObject.GetPhotonView().isMine)
		{
			rootGameObject.GetComponent<AudioScript>().PlaySoundByName("Hit");
			CrosshairGUI.instance.currentCrosshair.HitFeedback();
		}
		else
		{
			rootGameObject.GetPhotonView().RPC("PlaySoundByName", rootGameObject.GetPhotonView().owner, "Hit");
			rootGameObject.GetPhotonView().RPC("ShootSomebody", rootGameObject.GetPhotonView().owner);
		}
	}

	void WeaponAdjustment()
	{
		if(ik.ikActive)
		{
			float zRot = weaponBody.transform.localRotation.eulerAngles.z;
			// Angles above 180 are negative rolls, and 360 - z gives their size. So z 330 moves a
			// third of the way toward Down, and z 45 moves halfway toward Up. Beyond 90 degrees,
			// Lerp clamps at the end position.
			if(zRot > 180)
			{
				zRot = 360 - zRot;
				weaponAdjustment.transform.localPosition = Vector3.Lerp(weaponAdjustmentFinalPositionCenter, weaponAdjustmentFinalPositionDown, zRot / 90);
			}
			else 
			{
				weaponAdjustment.transform.localPosition = Vector3.Lerp(weaponAdjustmentFinalPositionCenter, weaponAdjustmentFinalPositionUp, zRot / 90);
			}
		}
		else
		{
			weaponAdjustment.transform.localPosition = Vector3.zero;
		}
	}

	void SetDamageModifier(float damageModifier)
	{
		// Damage scales from defaultDamage, so modifiers replace each other instead of stacking:
		// base 10 with 1.5 gives 15, then 2 gives 20.
		Damage = (int)(defaultDamage * damageModifier);
	}
	
	void SetDefaultDamage()
	{
		Damage = defaultDamage;
	}
	
	public virtual void EnableWeapon()
	{
		weaponEnabled = true;
	}
	
	public virtual void DisableWeapon()
	{
		weaponEnabled = false;
	}
	
	protected void SetBulletTeamLayer(GameObject bullet)
	{
		if(teamController == null)
		{
			bullet.layer = LayerMask.NameToLayer("Bullet");
			return;
		}
		switch(teamController.Team)
		{
		case Team.NoTeam: bullet.layer = LayerMask.NameToLayer("Bullet"); break;
 		case Team.TeamA: bullet.layer = LayerMask.NameToLayer("BulletTeamA"); break;
		case Team.TeamB: bullet.layer = LayerMask.NameToLayer("BulletTeamB"); break;
		}
	}

	void OnDrawGizmosSelected()
	{
		if(playerBody && projectileSpot)
		{
			Gizmos.DrawLine(wallShotTestOrigin, wallShotTestOrigin + wallShotTestDir * wallShotTestDistance);
			
			Gizmos.DrawWireSphere(shotSpot, 0.5f);
		}
	}
}
