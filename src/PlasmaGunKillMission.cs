/*
 * Advances this mission's progress for each kill made with the assault weapon type.
 */
using UnityEngine;

public class PlasmaGunKillMission : GenericMission {
	
	void OnPlayerKill(GenericWeapon.WeaponType weaponUsed) {
		if (weaponUsed == GenericWeapon.WeaponType.assault) {
			IncrementProgress();
		}
	}
}
