/*
 * Grenade-style bullet that explodes on a fuse timer or on impact and deals banded damage to
 * players and damage receivers nearby. Only the owning client triggers the explosion. The
 * explosion is broadcast as an RPC, so every client shakes the camera, plays audio and hides the
 * bullet. Damage is then computed only on the owner, in three distance bands, each with its own
 * multiplier.
 */
using UnityEngine;

public class ExplosiveBullet : GenericBullet 
{	
	public float innerExplosionRadius; 
	public float middleExplosionRadius; 
	public float outerExplosionRadius;	
	public CameraShakeProperties shakeProperties;
	public float timeToExplode;
	public TextMesh txt;
	
	/// <summary>
	/// Multiplier for damage to the player owned by this client, which is the thrower, because only
	/// the owner computes damage.
	/// </summary>
	public float explosionRedutor = 0.5f;
	public float innerExplosionRadiusModifier = 1;
	public float middleExplosionRadiusModifier = 0.5f;
	public float outerExplosionRadiusModifier = 0.2f;
	
	public string audioEvent = string.Empty;
		
	protected override void Awake()
	{
		base.Awake ();		
		
		// Reuses the inherited timer as a countdown; a timeToExplode of zero or less turns the
		// fuse off.
		timer = timeToExplode;
	}
	
	void FixedUpdate()
	{
		if(timeToExplode > 0)
		{
			timer -= Time.deltaTime;			

			if(txt)
			{
				txt.transform.rotation = Quaternion.identity;
				// Shows the truncated seconds plus one, e.g. 2.3 shows 3 and 0.4 shows 1; the text
				// is kept unrotated.
				txt.text = ((int)timer+1).ToString("D1");
			}

			if(timer <= 0)
			{				
				if (photonView.isMine && !destroyed)
				{
					Explode();
					RemoveBullet();	
				}
				else
				{
					// Non-owners only hide the bullet, and the negative fuse stops this branch
					// from running again.
					timeToExplode = -1;
					DisableObject(gameObject);
				}
			}
		}		
	}
	
	void Explode()
	{
		photonView.RPC("AddExplosion", PhotonTargets.All, transform.position);
	}
	
	[RPC]
	void AddExplosion(Vector3 pos)
	{							
		GameCamera.instance.SetExplosiveShake(pos, shakeProperties);	
		
		AudioController.Play(audioEvent, transform.position);
		
		DisableObject(gameObject);		
		
		if(photonView.isMine)
		{
			// Collects everything inside the outer radius; the inner and middle bands are chosen
			// below by distance from the blast centre.
			Collider[] cols = Physics.OverlapSphere(pos, outerExplosionRadius);		
		
			foreach(Collider col in cols) 
			{
				if(col.gameObject.name == "PlayerBody" || col.tag == "DamageReceiver")
				{	
					// Targets for which IsBehindAWall reports true take nothing.
					if(IsBehindAWall(col.transform, transform))
						continue;
					
					float finalDamage = 0.0f;
					float distance = Vector3.Distance(col.transform.position, pos);
					// With damage 100 and the default modifiers, a target inside the inner radius
					// takes 100, inside the middle radius 50, and anything further out 20.
					if(distance <= innerExplosionRadius)
					{
						finalDamage = damage * innerExplosionRadiusModifier;
					}
					else if(distance <= middleExplosionRadius)
					{
						finalDamage = damage * middleExplosionRadiusModifier;
					}
					else
					{
						finalDamage = damage * outerExplosionRadiusModifier;
					}	
					PlayerActions playerActions = col.transform.root.GetComponent<PlayerActions>();
					Team throwingTeam = throwingPlayer.GetComponentSafe<TeamController>().Team;
					if(playerActions)
					{	
						PlayerInfo playerInfo = col.transform.root.GetComponent<PlayerInfo>();	

						// The push force equals the banded damage before any self-damage
						// reduction.
						float explosionForce = finalDamage;
						int floatDamage = (int)explosionForce;												

						playerActions.photonView.RPC("ApplyExplosionForce", PhotonTargets.All, col.transform.position-pos, explosionForce);
												
						//rpc feedback de tiro atingido							
						ShootFeedback();	
												
						if(!playerInfo.IsDead && !playerInfo.IsInvencible)
						{							
							// Teammates are spared unless the collider belongs to this client's
							// own player.
							if(!TeamController.IsBulletTriggerInTeam(col.gameObject, throwingTeam) || col.gameObject.GetPhotonView().isMine)
							{
								if(playerActions.gameObject.GetPhotonView().isMine)
								{
									floatDamage = (int)(floatDamage * explosionRedutor);
								}

								// Lethal damage is broadcast as a death; otherwise the damage goes
								// only to the owner of the victim's view.
								if(floatDamage >= playerInfo.CurrentHealth)
								{
									playerActions.photonView.RPC("SetDead", PhotonTargets.All, true, throwingPlayer.GetPhotonView().viewID, weaponSpriteName, floatDamage);	
								}
								else
								{																		
									playerActions.photonView.RPC("ApplyDamage", playerActions.gameObject.GetPhotonView().owner, floatDamage, throwingPlayer.GetPhotonView().viewID, rigidbody.velocity.normalized, weaponSpriteName);							
									if(effectsManager && effectsManager.GetPhotonView())
									{
										effectsManager.GetPhotonView().RPC("InstantiateBloodSplatter", PhotonTargets.All, transform.position, rigidbody.velocity.normalized);
									}
								}
								// Damage to one's own player is not credited as damage dealt.
								if(!playerActions.photonView.isMine)
								{
									throwingPlayer.GetComponentSafe<PlayerInfo>().CurrentDamageDealt += floatDamage;							
								}
								
								if(!playerInfo.photonView.isMine)
								{
									ShowDamage(playerInfo.transform.position, floatDamage, playerInfo.IsInvencible);
								}
							}
						}
					}
					else if(col.tag == "DamageReceiver")
					{
						ShootFeedback();
						// Damage receivers get the banded damage truncated to an int, with no team
						// check or self-damage reduction.
						col.transform.parent.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.All, (int)finalDamage);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Non-bouncing bullets explode on first contact; bouncing ones wait for the fuse.
	/// </summary>
	void OnCollisionEnter(Collision col) {	
		
		if(!isBounceable)
		{		
			if (photonView.isMine && !destroyed)
			{
				Explode();
				RemoveBullet();	
			}
			else
			{
				DisableObject(gameObject);		
			}
		}
	}
	
	/// <summary>
	/// Direct hits go through the explosion instead of single-target damage.
	/// </summary>
	protected override void DoDamage(PhotonView playerTarget)
	{
		Explode();
	}
	
	/// <summary>
	/// Draws the three damage bands in the editor.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(1,0,0,0.4f);
		
		Gizmos.DrawSphere(transform.position, innerExplosionRadius);
		
		Gizmos.color = new Color(1,0.6f,0.6f,0.3f);
		Gizmos.DrawSphere(transform.position, middleExplosionRadius);

		Gizmos.color = new Color(1,1,0,0.2f);
		Gizmos.DrawSphere(transform.position, outerExplosionRadius);
	}
}
