/*
 * Advances this mission's progress for each kill made with the shotgun weapon type.
 */
using UnityEngine;

public class ShotgunKillMission : GenericMission {
	
	void OnPlayerKill(GenericWeapon.WeaponType weaponUsed) {
		if (weaponUsed == GenericWeapon.WeaponType.shotgun) {
			IncrementProgress();
		}
	}
}
