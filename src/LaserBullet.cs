/*
 * Hitscan laser. On the owner it raycasts along the set direction and applies damage at once, then
 * broadcasts RaycastFeedback so every client draws a line that thins out until the owner destroys
 * it. SetDirection and SetDistance must be called before RaycastShoot. Remote clients aim their
 * line at the player who was hit, if one was reported.
 */
using UnityEngine;

public class LaserBullet : GenericBullet 
{
	public float raycastDistance;
	LineRenderer lr;
	public Vector3 direction = Vector3.zero;
	public Vector3 pos1 = Vector3.zero;
	public Vector3 pos2 = Vector3.zero;
	public float fadeSpeed = 1f;
	float lrWidth = 1f;
	/// <summary>
	/// Fading begins only after StartEffect.
	/// </summary>
	bool activated = false;   
	
	void Awake () 
	{
		base.Awake ();
		lr = this.GetComponentSafe<LineRenderer>();	
	}
	
	public void StartEffect ()
	{  
		lr = this.GetComponentSafe<LineRenderer>();	
		lr.SetVertexCount(2);
		lr.SetPosition(0, pos1);
		lr.SetPosition(1, pos2);   
		activated = true;
	}
	
	[RPC]
	void RaycastFeedback( Vector3 aimDirection, int playerId)
	{  
		// On remote clients a reported player id replaces the sent direction, aiming from the
		// laser to one unit above that player.
		if(playerId > 0 && ! photonView.isMine)
		{
			pos2 = PhotonView.Find(playerId).gameObject.transform.position + Vector3.up;
			pos1 = transform.position;				
			aimDirection = pos2 - pos1;
		}
		
		RaycastHit hit;

		int layerMask = GetSniperMask ();
		
		// When the ray hits nothing, the line endpoints are left as they were.
		if (Physics.Raycast (transform.position, aimDirection, out hit, raycastDistance, layerMask)) 
		{
			pos1 = transform.position;
			pos2 = hit.point;
		}		
		
		StartEffect();	
	}

	int GetSniperMask()
	{
		// Always hits scenery, blocking colliders and team-neutral player triggers.
		int layerMask = GetLayerMask("Environment") | GetLayerMask("BulletTrigger") | GetLayerMask("BulletBlock");
		
		// Each team's triggers are added unless this bullet is on that team, e.g. a BulletTeamA
		// bullet adds only BulletTriggerTeamB.
		if(gameObject.layer != LayerMask.NameToLayer("BulletTeamA"))
		{
			layerMask |= GetLayerMask ("BulletTriggerTeamA");
		}
		
		if(gameObject.layer != LayerMask.NameToLayer("BulletTeamB"))
		{
			layerMask |= GetLayerMask ("BulletTriggerTeamB");
		}
		
		return layerMask;
	}
	
	public void RaycastShoot()
	{
		RaycastHit hit;	
		// Stays -1 when no player is hit, telling remote clients to keep the sent direction.
		int playerViewId = -1;
		
		int layerMask = GetSniperMask ();
		
		if (Physics.Raycast (transform.position, direction, out hit, raycastDistance, layerMask)) 
		{
						
			// Players count only if their team can be damaged and their view is not owned by the
			// shooter's client.
			if (hit.transform.root.tag == "NetworkedPlayer" && 
			    WillDamagePlayer(hit.collider) && 
			    hit.transform.root.gameObject.GetPhotonView().owner != gameObject.GetPhotonView().owner) 
			{
				PhotonView otherPV = hit.transform.root.gameObject.GetPhotonView();
				playerViewId = otherPV.viewID;				

				ShootFeedback();
				
				PlayerInfo playerInfo = hit.transform.root.gameObject.GetComponent<PlayerInfo>();
				PhotonView throwingPlayerPV = throwingPlayer.transform.root.gameObject.GetPhotonView();
				
					
				if(!playerInfo.IsDead)
				{
					if(playerInfo.CurrentHealth <= damage)
					{						
						// Invincible players are not killed.
						if(!playerInfo.isInvencible)
							otherPV.RPC("SetDead", PhotonTargets.All, 
						            true, throwingPlayerPV.viewID, weaponSpriteName, damage);
					}
					else
					{
						otherPV.RPC ("ApplyDamage", otherPV.owner, damage, throwingPlayerPV.viewID, direction, weaponSpriteName);
						effectsManager.GetPhotonView().RPC("InstantiateBloodSplatter", PhotonTargets.All, hit.point, direction.normalized);
					}
					
					if(!playerInfo.IsInvencible)
					{
						throwingPlayerPV.GetComponent<PlayerInfo>().CurrentDamageDealt += damage;
					}

					ShowDamage(hit.point, damage, playerInfo.IsInvencible);
				}
			} 
			else if (hit.transform.tag == "DamageReceiver" ) 
			{
				ShootFeedback();
				PhotonView pv = hit.transform.gameObject.GetPhotonView();
				pv.RPC ("ApplyDamage", PhotonTargets.All, damage);
			}
		}
		
		// Sent to all clients, including this one, so the owner draws its own line too.
		PhotonNetwork.RPC(gameObject.GetPhotonView(), "RaycastFeedback", PhotonTargets.All, direction, playerViewId);		
	}
	
	public void SetDirection(Vector3 aimDirection)
	{		
		direction = aimDirection;
	}
	
	void FixedUpdate () 
	{
		if(activated)
		{
			FadeEffect();
		}
	}
	
	void FadeEffect()
	{
		lr.SetWidth(lrWidth, lrWidth); 
		// With fadeSpeed 1 and a 0.02 s fixed step, the width drops by 0.02 per step and reaches
		// zero after about one second.
		lrWidth -= Time.deltaTime * fadeSpeed;
		if(lrWidth < 0)
		{
			lrWidth = 0;
			if(photonView.isMine)
				photonView.RPC("DestroyRpc", PhotonTargets.All);
		}
	}
	
	public void SetDistance(float distance)
	{
		raycastDistance = distance;
	}
}
