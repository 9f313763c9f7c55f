/*
 * A beam is cast from the weapon's shot spot along forward and reflects off surfaces until its
 * length raycastDistance runs out or it has bounced numberOfReflections times. Each physics step,
 * FixedUpdate traces the path to place LineRenderer vertices, scroll and tile the texture, and
 * emit a hit particle at each point after the start. DoDamage repeats a similar trace and sends
 * damage RPCs to the players and damage receivers it meets. Both traces use
 * GetContinuousBulletMask and read the values that SetReflections and SetDistance change.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ContinuousBullet : GenericBullet
{
    public float raycastDistance;
    public ParticleSystem hitFx;
    public ContinuousWeapon weapon;

    LineRenderer lr;
    public float texScale = 10f;
    public float scrollSpeed = -2f;
    int numberOfReflections = 1;
    float sphereCastRadius = 0.5F;
    // Use this for initialization
    protected override void Awake () {
        base.Awake();
        hitFx.Simulate(0f);
        lr = this.GetComponentSafe<LineRenderer>();
	}

    Vector3 shotSpot
    {
        get
        {
            // The ray starts one sphere diameter (2 × 0.5 = 1 unit) behind weapon.shotSpot, and
            // FixedUpdate moves the first vertex forward by the same amount, so the drawn beam
            // still begins at the weapon.
            return weapon.shotSpot - transform.forward*(2 * sphereCastRadius);
        }
    }

	void FixedUpdate () 
	{
        List<Vector3> controlPositions = new List<Vector3>();
        RaycastHit hitInfo;
        Vector3 currentOrigin = shotSpot;
        Vector3 currentDirection = transform.forward;
        float currentRaycastDistance = raycastDistance;
        int currentNumberOfReflections = numberOfReflections;

        
        // The offset grows with time, so with scrollSpeed -2 it is -6 after 3 seconds, which makes
        // the texture scroll along the beam.
        float offset = Time.time * scrollSpeed;
        lr.renderer.material.mainTextureOffset = new Vector2(offset, 0);

        int mask = GetContinuousBulletMask();

        // Each pass adds its origin as a vertex, and a hit reflects the direction and uses up
        // distance. With numberOfReflections 1, pass one bounces and the count drops to 0, then
        // pass two ends at its hit or at its full remaining length, giving 3 vertices.
        do
        {
            controlPositions.Add(currentOrigin);

            if (Physics.Raycast(new Ray(currentOrigin, currentDirection), out hitInfo, currentRaycastDistance, mask))
            {
                currentOrigin = hitInfo.point;
                currentDirection = Vector3.Reflect(currentDirection, hitInfo.normal);
				currentRaycastDistance -= hitInfo.distance;

                // The angle between the normal and the reflected ray is 0 for a head-on hit, so a
                // bounce steeper than weapon.angleThreshold stops the beam there, as does a player
                // or damage receiver, or having no reflections left.
                if (Vector3.Angle(hitInfo.normal, currentDirection) < weapon.angleThreshold || hitInfo.transform.tag == "NetworkedPlayer" || hitInfo.transform.tag == "DamageReceiver" || currentNumberOfReflections == 0)
                {
                    controlPositions.Add(hitInfo.point);
                    break;
                }
            }
            else
            {
                // On a miss the beam ends at its remaining length along the current direction.
                controlPositions.Add(currentOrigin + currentDirection*currentRaycastDistance);
                break;
            }

            currentNumberOfReflections--;
        }
        while (currentRaycastDistance > 0 && currentNumberOfReflections >= 0);


        lr.SetVertexCount(controlPositions.Count);
        
        float totalDrawnDistance = 0;
        
        for (int i = 0; i < controlPositions.Count; i++)
        {
            if(i == 0)
            {
                // This adds back the offset taken away in shotSpot.
                controlPositions[0] += transform.forward*(2*sphereCastRadius);
            }
            else
            {
                // The summed segment lengths feed the texture tiling below.
                totalDrawnDistance += Vector3.Distance(controlPositions[i], controlPositions[i - 1]);
                hitFx.transform.position = controlPositions[i];
                hitFx.Emit(1);
            }
           
            lr.SetPosition(i, controlPositions[i]);
			
        }
        
        // Tiling by length keeps texel size steady: a 25-unit beam with texScale 10 repeats the
        // texture 2.5 times.
        lr.renderer.material.SetTextureScale("_MainTex", new Vector2(totalDrawnDistance / texScale , 1));
       
    }

    public int GetContinuousBulletMask()
    {
        int layerMask = GetLayerMask("Environment") | GetLayerMask("BulletTrigger") | GetLayerMask("BulletBlock");
		TeamController t = throwingPlayer.GetComponentSafe<TeamController> ();

		// A TeamA shooter adds only BulletTriggerTeamB, a TeamB shooter adds only
		// BulletTriggerTeamA, and any other team adds both.
		if (t.Team != Team.TeamA)
		{
			layerMask |= GetLayerMask("BulletTriggerTeamA");
		}
		if (t.Team != Team.TeamB)
		{
			layerMask |= GetLayerMask("BulletTriggerTeamB");
		}
        return layerMask;
    }

    /// <summary>
    /// This is the same reflection walk as FixedUpdate, except that hitting a player or damage
    /// receiver does not end it. Only a steep bounce, a miss, an invincible lethal target, or
    /// running out of distance or reflections stops it.
    /// </summary>
    public void DoDamage()
	{
		RaycastHit hit;
		Vector3 currentOrigin = shotSpot;
		Vector3 currentDirection = transform.forward;
		float currentRaycastDistance = raycastDistance;
		int currentNumberOfReflections = numberOfReflections;
        int layerMask = GetContinuousBulletMask();

		do
		{
			if (Physics.Raycast(new Ray(currentOrigin,currentDirection), out hit, currentRaycastDistance, layerMask))
			{
	            currentOrigin = hit.point;
				currentDirection = Vector3.Reflect(currentDirection, hit.normal);
				currentRaycastDistance -= hit.distance;
				// Players are matched by the root's tag, and the trace skips colliders whose own
				// view belongs to this client and any collider that WillDamagePlayer rejects.
				if (hit.transform.root.tag == "NetworkedPlayer" && !hit.transform.gameObject.GetPhotonView().isMine && WillDamagePlayer(hit.collider))
				{
					PhotonView p = hit.transform.root.gameObject.GetPhotonView();
					ShootFeedback();
					PlayerInfo info = hit.transform.root.gameObject.GetComponent<PlayerInfo>();
					PhotonView damager = throwingPlayer.transform.root.gameObject.GetPhotonView();
					if(!info.IsDead)
					{
						// Lethal damage broadcasts SetDead to everyone, unless the target is
						// invincible, which ends the trace. Non-lethal damage goes only to the
						// target's owner, while the blood splatter goes to all.
						if(info.CurrentHealth <= damage)
						{
							if(info.isInvencible) break;
							p.RPC("SetDead", PhotonTargets.All, true, damager.viewID, weaponSpriteName, damage);
						}
						else
						{
							p.RPC("ApplyDamage", p.owner, damage, damager.viewID, transform.forward, weaponSpriteName);
							EffectsManager.instance.photonView.RPC("InstantiateBloodSplatter", PhotonTargets.All, hit.point, currentDirection.normalized);
						}
						
						// The shooter is credited with the damage only when the target is not
						// invincible.
						if(!info.IsInvencible)
							damager.GetComponent<PlayerInfo>().CurrentDamageDealt += damage;
						
						ShowDamage(hit.point, damage, info.IsInvencible);
					}
				}
				else if(hit.transform.tag == "DamageReceiver")
				{
				
					PhotonView p = hit.transform.gameObject.GetPhotonView();
					ShootFeedback();
					// A damage receiver gets ApplyDamage on all clients on every call that reaches
					// it.
					p.RPC("ApplyDamage", PhotonTargets.All, damage);
				}
				if (Vector3.Angle(hit.normal, currentDirection) < weapon.angleThreshold)
				{
					break;
				}
			}
			else
			{
				break;
			}

            currentNumberOfReflections--;
		}
		while (currentRaycastDistance > 0 && currentNumberOfReflections >= 0);
	}
    /// <summary>
    /// Both traces read this value when they next start.
    /// </summary>
    public void SetReflections(int r)
    {
        numberOfReflections = r;
    }

    public void SetDistance(float distance)
    {

        raycastDistance = distance;
    }
}
