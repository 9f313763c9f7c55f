/*
 * Networked projectile base with range and lifetime limits, trigger-based player hits and team
 * filtering. The owning client decides hits and sends the damage or death RPCs, while other
 * clients only hide their copy locally. Removal goes through RemoveBullet: on the owner it
 * broadcasts DestroyRpc, so every copy is destroyed and the thrower is notified. Hits read
 * throwingPlayer and damage, so the setters must have run first.
 */
using UnityEngine;

public class GenericBullet : BaseBehaviour
{
	public GameObject throwingPlayer;
	public float rangeDistance;
	public float destroyTime = 5;
	public ParticleSystem destroyFx;
	public ParticleSystem bounceFx;
	public float distance;	
	public float lagCompensation = 50;
	/// <summary>
	/// Set once removal starts, so later hits and limit checks do not remove the bullet a second
	/// time.
	/// </summary>
	protected bool destroyed;
	public bool isBounceable;
	protected float timer;
	protected Vector3 pos;
	protected Vector3 laterPos;
	protected GameObject effectsManager;
	protected int damage;
	protected string weaponSpriteName = string.Empty;

	protected virtual void Awake()
	{		
		effectsManager = GameObject.Find("EffectsManager");
	}
	
	void FixedUpdate () 
	{	
		timer += Time.deltaTime;
		distance += (rigidbody.velocity.magnitude * Time.deltaTime);

		// Removes the bullet once its travelled path exceeds rangeDistance or its age exceeds
		// destroyTime, whichever comes first; path length adds speed times frame time, so bounces
		// count toward range.
		if((distance > rangeDistance && ! destroyed) || 
		   (timer > destroyTime && ! destroyed))
		{
			RemoveBullet();
		}
	}
	
	public void SetDamage(int dmg)
	{
		damage = dmg;
	}

	public void SetWeaponName(string name)
	{
		weaponSpriteName = name;
	}
	
	public void SetVelocity(Vector3 aimDirection, float throwForce)
	{
		// VelocityChange ignores mass, so throwForce is added directly as speed along
		// aimDirection.
		rigidbody.AddForce(aimDirection * throwForce, ForceMode.VelocityChange);
	}
	
	public void SetThrowingPlayer(int id)
	{
		// The id is a network view id, resolved to the thrower's object on this client.
		throwingPlayer = PhotonView.Find(id).gameObject;
	}

	void OnCollisionEnter(Collision col) {			
		
		if(!isBounceable)
		{
			if (photonView.isMine)
			{							
				DisableObject(gameObject);
				destroyed = true;			
				RemoveBullet();			
			}
			else
			{
				DisableObject(gameObject);		
			}
		}
		else
		{
			// Bouncing bullets only play an effect at the first contact point.
			PlayBounceFx(col.contacts[0].point);
		}
	}
	
	protected void PlayBounceFx(Vector3 pos)
	{
		if(bounceFx)
		{
			// Detached so the effect survives when the bullet is destroyed; Simulate(0) rewinds it
			// before it plays.
			bounceFx.transform.parent = null;
			bounceFx.transform.position = pos;
			bounceFx.Simulate(0);
			bounceFx.Play();
		}
	}
	
	protected void ShootFeedback()
	{		
		// The hit sound and crosshair feedback appear only on the thrower's own client.
		if(throwingPlayer.gameObject.GetPhotonView().isMine)
		{
			AudioController.Play("Hit", throwingPlayer.transform);
			CrosshairGUI.instance.currentCrosshair.HitFeedback();
		}
	}
	
	void OnTriggerEnter(Collider col) 
	{	
		if (photonView.isMine)
		{
			// Counts only player triggers on a damageable team, never the thrower's own body, and
			// only before removal has started.
			if(col.tag == "BulletTrigger" && WillDamagePlayer(col) && col.transform.root != throwingPlayer.transform && ! destroyed)
			{		
				//rpc feedback de tiro atingido							
				ShootFeedback();	
				
				PhotonView otherPV = col.transform.root.gameObject.GetPhotonView();
				
				PlayerInfo playerInfo = col.transform.root.GetComponent<PlayerInfo>();			
				
				// Players who are already dead take no damage but still use up the bullet.
				if(!playerInfo.IsDead)
				{			
					DoDamage(otherPV);		
				}

				RemoveBullet();
				DisableObject(gameObject);
			}
			else if (col.tag == "DamageReceiver")
			{
				ShootFeedback();	

				PhotonView pv = col.transform.parent.gameObject.GetPhotonView();

				// Damage receivers get plain damage on all clients; the base DoDamage returns at
				// once on null, but subclasses can still react to it.
				pv.RPC ( "ApplyDamage", PhotonTargets.All, damage);

				DoDamage(null);		
				RemoveBullet();
				DisableObject(gameObject);
			}
		}	
		else if(col.tag == "BulletTrigger" && col.transform.root.gameObject.GetPhotonView().owner != photonView.owner && WillDamagePlayer(col))
		{
			DisableObject(gameObject);
		}
	}
	
	public bool WillDamagePlayer(Collider other)
	{
		Team throwingTeam = throwingPlayer.GetComponentSafe<TeamController>().Team;
		Team otherTeam = other.transform.root.gameObject.GetComponentSafe<TeamController>().Team;
		
		// NoTeam and Auto mean free-for-all, so every other player can be hit.
		if((throwingTeam == Team.NoTeam) || throwingTeam == Team.Auto)
		{
			return true;
		}
		else
		{
			return throwingTeam != otherTeam;
		}
	}

	protected virtual void DoDamage(PhotonView playerTarget)
	{
		if(playerTarget == null) return;

		PhotonView throwingPlayerPV = throwingPlayer.GetPhotonView();					
		
		PlayerInfo playerInfo = playerTarget.gameObject.transform.root.GetComponent<PlayerInfo>();
				
		// A hit of at least the remaining health kills, e.g. health 30 and damage 30 sends
		// SetDead; an invincible target ends the method here, with no credit or damage text.
		if(playerInfo.CurrentHealth <= damage)
		{
			if(playerInfo.isInvencible) return;

			playerTarget.RPC("SetDead", PhotonTargets.All, true, throwingPlayerPV.viewID, weaponSpriteName, damage);
		}
		else
		{
			// Non-lethal damage is sent only to the owner of the victim's view, while the blood
			// effect is broadcast to everyone.
			playerTarget.RPC ("ApplyDamage", playerTarget.owner, damage, throwingPlayerPV.viewID, rigidbody.velocity.normalized, weaponSpriteName);				
			effectsManager.GetPhotonView().RPC("InstantiateBloodSplatter", PhotonTargets.All, transform.position, rigidbody.velocity.normalized);
		}
				
		if(!playerInfo.IsInvencible && throwingPlayerPV.GetComponent<PlayerInfo>())
		{
			throwingPlayerPV.GetComponent<PlayerInfo>().CurrentDamageDealt += damage;
		}
		
		ShowDamage(transform.position, damage, playerInfo.IsInvencible);		
	}
	
	protected void ShowDamage(Vector3 pos, int damage, bool invencible)
	{
		if(effectsManager)
		{
			// Invincible targets show a damage number of 0.
			effectsManager.GetComponentSafe<EffectsManager>().InstantiateDamageText(pos, invencible? 0 : damage);
		}
	}
	
	/// <summary>
	/// Hides the bullet in place. It detaches and plays the destroy effect, and detaches and stops
	/// a child particle system so it can fade out. It then destroys the remaining children and
	/// disables the renderer and collider; the object itself remains until DestroyRpc.
	/// </summary>
	protected void DisableObject(GameObject go)
	{
		if(destroyFx)
		{
			destroyFx.transform.parent = null;
			destroyFx.Simulate(0);
			destroyFx.Play();
		}
			
		ParticleSystem localFx = GetComponentInChildren<ParticleSystem>();
		if(localFx)
		{
			localFx.gameObject.SetActive(true);
			localFx.transform.parent = null;
			localFx.Stop();
		}

		for(int i = 0; i< go.transform.childCount; i++)
		{
			Destroy(go.transform.GetChild(i).gameObject);
		}

		if(go.renderer)
		{
			go.renderer.enabled = false;
		}
		
		if(go.collider)
		{
			go.collider.enabled = false;
		}
	}
	
	public void RemoveBullet()
	{
		destroyed = true;
		
		if(photonView.isMine)
		{
			// Broadcast so every client destroys its copy; a non-owner can only hide its own.
			photonView.RPC("DestroyRpc", PhotonTargets.All);
		}
		else
		{
			DisableObject(gameObject);
		}
	}
	
	[RPC]
	public void DestroyRpc()
	{
		Destroy(gameObject);
		if(photonView.isMine) {
			// Only the owner tells the thrower which view was destroyed.
			throwingPlayer.SendMessage("DestroyRPC", photonView.viewID);
		}
	}
}
