/*
 * Counts kills made with the rocket weapon toward the active daily mission's progress.
 */
using UnityEngine;

public class BazookaKillMission : GenericMission 
{
	void OnPlayerKill(GenericWeapon.WeaponType weaponUsed){
		if(weaponUsed == GenericWeapon.WeaponType.rocket){
			IncrementProgress();
		}
	}
}
