/*
 * Active item that charges, then strikes every enemy in a sphere with a lightning arc. Act starts
 * a delayed coroutine that plays the charge effect and sound, waits, then runs Execute, which only
 * scans and deals damage on the owning client. For each enemy hit box with no Environment collider
 * in between, it sends damage RPCs; for every enemy in range it sends an ElectrifyFx RPC to all
 * clients, which draw a fading LineRenderer arc. Death stops a pending strike by its coroutine
 * name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ITM_Electrify : ITM_ActiveItem 
{
	public Material electrifyMat;
	public ParticleSystem electrifyFx;
	public float radius = 150f;
	public float delay = 2f;
	public float scrollSpeed = 2F;
	public float alphaSpeed = 2;
	public float texScale = 10;
	public int damage = 50;
	public int width = 2;

	private List<GameObject> players;

	//effects manager
	private GameObject effectsManager;
	private LineRenderer[] lrs;

	void Start () 
	{
		effectsManager = GameObject.Find("EffectsManager");
	}

	public override void Act ()
	{
		base.Act ();

		// Started by string name so Death can cancel it with StopCoroutine.
		StartCoroutine("StartEletrifyDelayed");
	}

	void Execute ()
	{
		if(photonView.isMine)
		{
			GetPlayersInRange();
		}
	}

	IEnumerator StartEletrifyDelayed()
	{
		electrifyFx.Simulate(0);
		electrifyFx.Play();	
		AudioController.Play("Electrify_Charge", transform);
		// Damage lands delay seconds (default 2) after activation; the charge sound plays at once.
		yield return new WaitForSeconds(delay);

		// The damage sound still plays on clients where Execute does nothing.
		Execute();
		AudioController.Play("Electrify_Damage", transform);
	}

	void GetPlayersInRange()
	{
		// The sphere is centred on the root, but the wall raycasts below start from this
		// transform.
		Collider[] allColliders = Physics.OverlapSphere(transform.root.position, radius);
		
		Team team = rootGameObject.GetComponentSafe<TeamController> ().Team;

		foreach (Collider targetCollider in allColliders) 
		{			
			// Keeps only bullet-trigger colliders on a bullet-trigger layer that belong to another
			// client's player who is not on the caster's team.
			if (targetCollider.tag == "BulletTrigger" && TeamController.IsInBulletTriggerLayer(targetCollider.gameObject) && 
			    !targetCollider.transform.root.gameObject.GetPhotonView().isMine && !TeamController.IsBulletTriggerInTeam(targetCollider.gameObject, team)) 
			{
				// Ray cast and check for walls
				Vector3 direction = targetCollider.gameObject.transform.root.position - transform.position;
				RaycastHit hit;
				float dist = Vector3.Distance(targetCollider.gameObject.transform.root.position, transform.position);

				
				// The mask contains only the Environment layer, and the ray stops at the target's
				// root, so only walls between caster and target block the strike.
				if (!Physics.Raycast (transform.position, direction, out hit, dist, 1 << LayerMask.NameToLayer ("Environment"))) 
				{
					// pooshshsss I hit a player :D
					PhotonView target = targetCollider.transform.root.gameObject.GetPhotonView();
					DoDamage(target);
					DamagedSomebody();
					
					// PhotonTargets.All includes the sender, so the caster sees its own arcs too.
					photonView.RPC("ElectrifyFx", PhotonTargets.All, targetCollider.transform.root.gameObject.GetPhotonView().viewID, true);
				} else {
					photonView.RPC("ElectrifyFx", PhotonTargets.All, targetCollider.transform.root.gameObject.GetPhotonView().viewID, false);
				}
			}
		}
	}

	[RPC]
	void ElectrifyFx(int id, bool didDamage)
	{
		Transform target = PhotonView.Find (id).transform.root;
		
		float dist = Vector3.Distance(target.gameObject.transform.root.position, transform.position);
		
		// Falls back to an existing LineRenderer on the target root if AddComponent gives null.
		LineRenderer lr = target.gameObject.AddComponent<LineRenderer>();

		if(!lr) 
		{
			lr = target.gameObject.GetComponent<LineRenderer>();
		}

		lr.renderer.material = electrifyMat;
		lr.SetWidth(width, width);
		
		// Texture repeats once per texScale units; e.g. dist 100 with texScale 10 tiles it 10
		// times.
		lr.renderer.material.SetTextureScale ("_MainTex", new Vector2 (dist/texScale, 1));
		
		Vector3 direction = target.gameObject.transform.root.position - transform.position;
		
		// Both ends sit at the caster, so the middle vertex draws the arc out and back.
		lr.SetVertexCount(3);
		lr.SetPosition(0, transform.position);
		lr.SetPosition(2, transform.position);
		
		if (didDamage) {
			lr.SetPosition(1, target.position);
		} else 
		{
			RaycastHit hit;
			
			// When the raycast finds no wall here, the arc reaches the target.
			if (Physics.Raycast (transform.position, direction, out hit, dist, 1 << LayerMask.NameToLayer ("Environment"))) 
			{
				lr.SetPosition(1, hit.point);
			} 
			else lr.SetPosition(1, target.position);
		}
		
		// Only damaging arcs keep following the target while they fade.
		if (didDamage) {
			StartCoroutine(FadeFx(lr, target));
		} else {
			StartCoroutine(FadeFx(lr));
		}	
	}

	/// <summary>
	/// Each frame it re-anchors the ends to the caster and drops alpha by deltaTime × alphaSpeed.
	/// With alphaSpeed 2 the arc vanishes in about 0.5 s, then the material instance and the
	/// component are destroyed.
	/// </summary>
	IEnumerator FadeFx(LineRenderer lr, Transform tr = null)
	{
		float alpha = 1;
		while(true)
		{
			lr.SetPosition(0, transform.position);
			lr.SetPosition(2, transform.position);
			if (tr) {
				lr.SetPosition(1, tr.position);
			}

			Color colorAux = new Color(1,1,1,1);
			colorAux.a = alpha;
			lr.SetColors(colorAux, colorAux);	
			
			alpha-= Time.deltaTime * alphaSpeed;
			
			float offset = Time.time * scrollSpeed;
			lr.renderer.material.mainTextureOffset = new Vector2(offset, 0);
			
			if(alpha <= 0)
			{
				alpha = 0;
				Destroy(lr.renderer.material);
				Destroy(lr);
				break;
			}

			yield return null;
		}
	}

	protected void DoDamage(PhotonView target) 
	{
		PhotonView playerView = rootGameObject.gameObject.GetPhotonView();

		PlayerInfo tarInfo = target.transform.root.GetComponent<PlayerInfo>();
		// The damage number is shown before the invincibility check and reads 0 when the target is
		// invincible.
		ShowDamage(target.transform.position, damage, tarInfo.isInvencible);
			
		if(tarInfo.IsInvencible)
			return;
		
		// Hit End
		if(tarInfo.CurrentHealth <= damage) 
		{
			target.RPC("SetDead", PhotonTargets.All, true, playerView.viewID, "kill_electrify", damage);
		}
		else
		{
			target.RPC("ApplyDamage", target.owner, damage, playerView.viewID, Vector3.zero, "kill_electrify");
		}

        // Reached only when the target was not invincible.
        rootGameObject.GetComponentSafe<PlayerInfo>().CurrentDamageDealt += damage;
	}
	
	protected void ShowDamage(Vector3 pos, int damage, bool invencible)
	{
		if(effectsManager)
		{
			effectsManager.GetComponentSafe<EffectsManager>().InstantiateDamageText(pos, invencible ? 0 : damage);
		}
	}

	void Death()
	{
		StopCoroutine ("StartEletrifyDelayed");
	}

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (transform.position, radius);
	}

	protected void DamagedSomebody() 
	{	
		transform.root.GetComponent<AudioScript>().PlaySoundByName("Hit");
	}
}
