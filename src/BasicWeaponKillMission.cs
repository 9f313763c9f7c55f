/*
 * Counts kills made with the basic weapon toward the active daily mission's progress.
 */
using UnityEngine;

public class BasicWeaponKillMission : GenericMission 
{
	void OnPlayerKill(GenericWeapon.WeaponType weaponUsed){
		if(weaponUsed == GenericWeapon.WeaponType.basic){
			IncrementProgress();
		}
	}
}
