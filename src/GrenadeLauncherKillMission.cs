/*
 * Advances this mission's progress for each kill made with the launcher weapon type.
 */
using UnityEngine;

public class GrenadeLauncherKillMission : GenericMission {
	
	void OnPlayerKill(GenericWeapon.WeaponType weaponUsed) {
		if (weaponUsed == GenericWeapon.WeaponType.launcher) {
			IncrementProgress();
		}
	}
}
