/*
 * Absorbs incoming damage from a pool of up to damageReduction points and refills it over time.
 * ReduceDamage takes damage out of the pool, switches the shield off once less than one point is
 * left, and restarts the regen delay. On the owning client, Update refills the pool after
 * regenDelay seconds, switches the shield back on at one point, and sends shield and IsActive to
 * every client each frame through UpdateState. For example, with damageReduction 50 and shield 30,
 * a hit of 40 lets 10 through, empties the pool and deactivates the shield.
 */
using UnityEngine;

public class BasicShield : Shield {

	public float regenDelay = 2.0f;
	public int damageReduction;
	public float regenPerSecond;

	public GameObject shieldObject;
	public ParticleSystem shieldParticles;
	 
	private float shield;
	private float regenTimer;

	private bool isActive = true;
	/// <summary>
	/// The setter only toggles shieldObject when the value actually changes, so UpdateState
	/// arriving every frame with the same flag does nothing visible.
	/// </summary>
	public bool IsActive {
		get {
			return isActive;
		}
		set {
			if (value != isActive) {
				if (value) {
					// Activate effect
					ActivateEffect();
				} else {
					// Deactivate effect
					DeactivateEffect();
				}
				isActive = value;
			}
		}
	}

	private void ActivateEffect() {
		shieldObject.SetActive(true);
	} 

	private void DeactivateEffect() {
		shieldObject.SetActive(false);
	}

	private void Start() {
		shield = damageReduction;
	}

	// Update is called once per frame
	private void Update () {
		// Only the owner regenerates and broadcasts; other clients just mirror the values received
		// in UpdateState.
		if (gameObject.GetPhotonView().isMine) {	
			// regenTimer is reset to 0 by every absorbed hit, so regeneration waits until
			// regenDelay seconds pass with no hit.
			if (regenTimer > regenDelay) {
				shield = Mathf.Min(shield + Time.deltaTime * regenPerSecond, damageReduction);
			} 
			regenTimer += Time.deltaTime;
			if (!IsActive && shield >= 1) {
				IsActive = true;
			}
			stateChange();
		}
	}

	public override int ReduceDamage(int originalDamage) {
		if (IsActive) {
			float result = Mathf.Max(originalDamage - shield, 0);
			shield = Mathf.Max(shield - originalDamage, 0);
			if (shield < 1) {
				IsActive = false;
			}

			regenTimer = 0;
			gameObject.GetPhotonView().RPC("ShootParticle", PhotonTargets.All);
			return (int)result;
		} else {
			return originalDamage;
		}
	}

	/// <summary>
	/// Fraction of the pool left; for example, 25 of 50 gives 0.5.
	/// </summary>
	public override float ChargeLeft() {
		return shield/(float)damageReduction;
	}

	private void stateChange() {
		gameObject.GetPhotonView().RPC("UpdateState", PhotonTargets.All, shield, IsActive);
	}

	[RPC]
	private void ShootParticle() {
		if (!shieldParticles.isPlaying) {
			shieldParticles.Play();
		}
	}
	
	[RPC]
	private void UpdateState(float shield, bool active) {
		this.shield = shield;
		IsActive = active;
	}
}
