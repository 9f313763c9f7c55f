/*
 * Advances this mission's progress for each kill made with the continuous weapon type.
 */
using UnityEngine;

public class RaygunKillMission : GenericMission {
	
	void OnPlayerKill(GenericWeapon.WeaponType weaponUsed) {
		if (weaponUsed == GenericWeapon.WeaponType.continuous) {
			IncrementProgress();
		}
	}
}
