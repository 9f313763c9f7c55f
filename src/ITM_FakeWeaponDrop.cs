/*
 * Trap pickup that looks like a weapon and hurts the local player who touches it. Start resolves
 * the thrower from throwingPlayer_id. Each client reacts only for its own player body, dealing
 * damage through the player's RPCs, then broadcasts Destroy. Destroy hides it, plays the
 * explosion, frees the view ID on the owner and removes the object two seconds later.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ITEM COM O NOME DIFERENTE
/// </summary>
public class ITM_FakeWeaponDrop : BaseBehaviour 
{
	public GameObject throwingPlayer;
	public int throwingPlayer_id;
	public GameObject DestroyFx;
	/// <summary>
	/// Seconds since spawn, advanced in FixedUpdate; compared against ownerDelay.
	/// </summary>
	private float timer;
	
	public float ownerDelay = 2;
	public float damageRedutor = 1;

	public string audioEvent = string.Empty;
	public string itemName = string.Empty;
	
	public int damage = 100;

	void Start () 
	{
		// If no view matches, throwingPlayer stays null and Explode falls back to the local
		// player.
		PhotonView pV = PhotonView.Find(throwingPlayer_id);

		if(pV != null)
		{
			throwingPlayer = pV.gameObject;
		}
	}

	void FixedUpdate ()
	{
		timer += Time.deltaTime;
	}

	void OnTriggerEnter(Collider other)
	{
		// On the client that owns the pickup's view, touches are ignored for the first ownerDelay
		// seconds (default 2).
		if(photonView.isMine && timer < ownerDelay)
			return;

		// Requiring the local player's own body means only the victim's client runs Explode, so
		// damage is sent once.
		if(other.tag == "Player" && other.name == "PlayerBody" && other.gameObject.GetPhotonView().isMine) 
		{
			if(photonView.isMine) // only the host
			{
				// Scales the stored field on the owner's client only; e.g. 100 × 0.5 becomes 50.
				damage = (int) (damage * damageRedutor);
			}

			Explode(other.transform.root.gameObject);
			photonView.RPC("Destroy", PhotonTargets.All);
		}
	}

	void DisableObject()
	{
		Renderer[] renders = transform.GetComponentsInChildren<Renderer> ();
		
		foreach(Renderer r in renders)
		{
			r.enabled = false;
		}
		
		collider.enabled = false;
	}

    /// <summary>
    /// Destroys this instance.
    /// </summary>
	[RPC]
	void Destroy()
	{
		AudioController.Play("Explosion", transform.position);
		Instantiate (DestroyFx, transform.position, Quaternion.identity);
		DisableObject ();

		if(photonView.isMine)
		{
			// Only the client that allocated the view ID releases it.
			PhotonNetwork.UnAllocateViewID(photonView.viewID);
		}

        StartCoroutine("DestroyDelayed");
	}

    IEnumerator DestroyDelayed()
    {
        // Renderers and collider are already off, so the object only lingers unseen for these two
        // seconds.
        yield return new WaitForSeconds(2);
        Destroy(gameObject);
    }

    /// <summary>
    /// Explode the specified target.
    /// </summary>
    /// <param name="target">Target.</param>
    void Explode(GameObject target)
    {
        PlayerInfo playerInfo = target.GetComponentSafe<PlayerInfo>();

        if (throwingPlayer == null)
            throwingPlayer = ServerManager.instance.Player;

        if (!playerInfo.IsDead && !playerInfo.IsInvencible)
        {            
            ShootFeedback();

            // Damage equal to health kills, e.g. 100 vs 100; lesser damage goes to the owner with
            // a blood splatter sent to all.
            if (damage >= playerInfo.CurrentHealth)
                target.GetPhotonView().RPC("SetDead", PhotonTargets.All, true, throwingPlayer.GetPhotonView().viewID, itemName, damage);
            else
            {
                target.GetPhotonView().RPC("ApplyDamage", target.gameObject.GetPhotonView().owner, damage, throwingPlayer.GetPhotonView().viewID, Vector3.up, itemName);
                //show damage
                if (EffectsManager.instance && EffectsManager.instance.gameObject.GetPhotonView())
                    EffectsManager.instance.gameObject.GetPhotonView().RPC("InstantiateBloodSplatter", PhotonTargets.All, transform.position, Vector3.up);
            }


            // Hurting yourself is not credited as damage dealt.
            if (target != throwingPlayer)
                throwingPlayer.GetComponentSafe<PlayerInfo>().CurrentDamageDealt += damage;

            if (!playerInfo.photonView.isMine)
                ShowDamage(playerInfo.transform.position, damage, playerInfo.IsInvencible);
        }
    }

	void ShowDamage(Vector3 pos, int damage, bool invencible)
	{
		if(EffectsManager.instance)
		{
			EffectsManager.instance.InstantiateDamageText(pos, invencible ? 0 : damage);
		}
	}
	
	void ShootFeedback()
	{
		// Sound and crosshair feedback happen only where the thrower is the local player.
		if(throwingPlayer.gameObject.GetPhotonView().isMine)
		{
			AudioController.Play("Hit", throwingPlayer.transform);
			
			CrosshairGUI.instance.currentCrosshair.HitFeedback();
		}
	}
}
