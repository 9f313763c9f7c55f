/*
 * Heat builds while the owner is shooting, cools after a delay, stays within 0..1 and is synced to
 * remote clients. Every client tints the glow material and muzzle particles from the current heat.
 * A bullet passed to OnShotBullet gets heat-scaled damage and a colour from bulletColors.
 */
using UnityEngine;

public class WeaponHeat : BaseBehaviour 
{
	public float heatChargeTime = 2;
	public float heatDecayTime = 2;
	public float decayDelay = 1;
	public float maxHeatDamageMultiplier = 1.5f;

	public Material[] maxHeatWeaponMaterials;
	public GameObject weaponMesh;
	float heat;
	float decayDelayTimer;
	public Color[] bulletColors;
	public Color minGlow;
	public Color maxGlow;
	public ParticleSystem muzzle;

	Material[] minHeatWeaponMaterials;

	GenericWeapon genericWeapon;
	PlayerInfo playerInfo;


	public float CurrentHeat
	{
		get{ return heat;}
	}

	void Start() 
	{
		genericWeapon = this.GetComponentSafe<GenericWeapon>();
		playerInfo = rootGameObject.GetComponentSafe<PlayerInfo>();

		minHeatWeaponMaterials = new Material[weaponMesh.renderer.materials.Length];
		for(int i = 0; i < minHeatWeaponMaterials.Length; i++)
		{
			minHeatWeaponMaterials[i] = new Material(weaponMesh.renderer.materials[i]);
		}

		if(maxHeatWeaponMaterials.Length < minHeatWeaponMaterials.Length)
		{
			Debug.LogError ("Existem menos " + "'Max Heat Weapon Materials'" + " que materiais na Weapon");
		}
	}

	void Update()
	{
		if(photonView.isMine) 
		{
			if(playerInfo.isShooting) 
			{
				// InverseLerp turns frame time into a fraction of heatChargeTime. With a value of
				// 2, continuous fire reaches full heat in two seconds.
				heat += Mathf.InverseLerp(0, heatChargeTime, Time.deltaTime);
				decayDelayTimer = decayDelay;
			}
			else 
			{
				decayDelayTimer -= Time.deltaTime;
				if(decayDelayTimer < 0)
				{
					heat -= Mathf.InverseLerp(0, heatDecayTime, Time.deltaTime);
				}
			}
			heat = Mathf.Clamp01(heat);
		}
		// The glow colours go to the renderer's second material, so the mesh needs at least two
		// materials.
		weaponMesh.renderer.materials[1].SetColor("_GlowColor", Color.Lerp(minGlow, maxGlow, heat));
		weaponMesh.renderer.materials[1].SetColor("_TintColor", Color.Lerp(minGlow, maxGlow, heat));	
		muzzle.startColor = Color.Lerp(minGlow, maxGlow, heat);
	}

	void OnDisable()
	{
		heat = 0;
	}

	void OnShotBullet(GenericBullet bullet)
	{
		// Damage scales with heat: base 10 at heat 0.5 with multiplier 1.5 gives 12.5, truncated
		// to 12.
		float damage = genericWeapon.Damage * Mathf.Lerp(1 , maxHeatDamageMultiplier, heat);
		bullet.SetDamage((int)damage); 

		// The cast truncates, so with four colours heat 0.5 gives index 1, and only full heat
		// reaches the last colour.
		int index = (int) Mathf.Lerp(0, bulletColors.Length - 1, heat);
		LineRenderer lr = bullet.GetComponentSafe<LineRenderer>();
		lr.SetColors (bulletColors[index] + Color.gray,	bulletColors[index]);
		bullet.destroyFx.startColor = bulletColors[index] + new Color(0.3f, 0.3f, 0.3f, 1);
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(heat);
		}
		else
		{
			heat = (float)stream.ReceiveNext();
		}
	}

}
