/*
 * Passive item that, while activated, scales the fire rate and charge velocity of every weapon
 * under the WeaponChooser, inactive ones included, and zeroes the ammo modifier. Start records the
 * base values once, and multipliers always apply to those saved bases, so repeated applies never
 * compound.
 */
using UnityEngine;

public class ITM_UberWeapon : ITM_PassiveItem {

	public float fireRateMultiplier = 1.1f;

	public float chargeVelocityMultiplier = 4;

	public GameObject uberWeaponFx;

	private GameObject weaponChoserObject;

	private GenericWeapon[] weapons;
	private float[] weaponSavedFireRates;
	private RaycastWeapon[] chargeWeapons;
	private float[] chargeWeaponSavedVelocities;

	void Start() {
		weaponChoserObject = rootGameObject.GetComponentInChildrenSafe<WeaponChooser>(true).gameObject;
		weapons = weaponChoserObject.GetComponentsInChildren<GenericWeapon>(true);
		chargeWeapons = weaponChoserObject.GetComponentsInChildren<RaycastWeapon>(true);

		weaponSavedFireRates = new float[weapons.Length];
		for(int i = 0; i < weapons.Length; i++) {
			weaponSavedFireRates[i] = weapons[i].fireRate;
		}

		chargeWeaponSavedVelocities = new float[chargeWeapons.Length];
		for(int i = 0; i < chargeWeapons.Length; i++) {
			chargeWeaponSavedVelocities[i] = chargeWeapons[i].chargeVelocity;
		}
	}

	void Update() {
		if( weaponChoserObject ) {
			if ( activated ) {
				// Sent every frame, so the modifier is 0 for the whole activation and 1 otherwise.
				weaponChoserObject.BroadcastMessage("SetAmmoModifier", 0f, SendMessageOptions.DontRequireReceiver);
			} else {
				weaponChoserObject.BroadcastMessage("SetAmmoModifier", 1f, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void MultiplyFireRates(float multiplier) {
		for(int i = 0; i < weapons.Length; i++) {
			// For example, a base of 0.5 times 1.1 gives 0.55, and passing 1 restores 0.5.
			weapons[i].fireRate = weaponSavedFireRates[i]*multiplier;
		}
	}

	void MultiplyChargeVelocities(float multiplier) {
		for(int i = 0; i < chargeWeapons.Length; i++) {
			chargeWeapons[i].chargeVelocity = chargeWeaponSavedVelocities[i]*multiplier;
		}
	}

	public override void ApplyEffect() {
		base.ApplyEffect();
		MultiplyFireRates(fireRateMultiplier);
		MultiplyChargeVelocities(chargeVelocityMultiplier);

		// Simulate(0) restarts a stopped system before replaying it; a running one just keeps
		// playing.
		if( uberWeaponFx.particleSystem.isStopped ) {
			uberWeaponFx.particleSystem.Simulate(0);
		}
		uberWeaponFx.particleSystem.Play();
	}

	public override void RemoveEffect() {
		base.RemoveEffect();
		MultiplyFireRates(1f);
		MultiplyChargeVelocities(1f);
		uberWeaponFx.particleSystem.Stop();
	}
}
