/*
 * Advances this mission's progress for each kill made with the sniper weapon type.
 */
using UnityEngine;

public class SniperKillMission : GenericMission {
	
	void OnPlayerKill(GenericWeapon.WeaponType weaponUsed) {
		if (weaponUsed == GenericWeapon.WeaponType.sniper) {
			IncrementProgress();
		}
	}
}
