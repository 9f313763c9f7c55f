/*
 * Passive item that keeps the player invincible while active, setting PlayerInfo.IsInvencible and
 * starting the shield particles on apply and clearing both on remove.
 */
using UnityEngine;

public class ITM_ForceField : ITM_PassiveItem 
{	
	private PlayerInfo playerInfo;
	public ParticleSystem forceFieldFx;

	void Start () 
	{
		playerInfo = rootGameObject.GetComponentInChildrenSafe<PlayerInfo> ();
	}

	public override void ApplyEffect ()
	{
		base.ApplyEffect ();
		
		playerInfo.IsInvencible = true;
		forceFieldFx.Simulate(0);
		forceFieldFx.Play();
	}

	public override void RemoveEffect ()
	{
		base.RemoveEffect ();

		forceFieldFx.Stop(true);
		
        playerInfo.IsInvencible = false;
	}
}
