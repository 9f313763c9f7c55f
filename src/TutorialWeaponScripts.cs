using UnityEngine;

public class TutorialWeaponScripts : BaseBehaviour 
{
    /*--------------------------------------------------------------------*/

    // Allows player to switch to a new weapon as soon as he gets one.
    private void Start()
    {
        if (Singleton<ServerManager>.instance.Player == null)
            Singleton<ServerManager>.instance.onLocalPlayerSpawn += this.EnableAutoWeaponSwitch;
        else
            this.EnableAutoWeaponSwitch();
    }

    /*--------------------------------------------------------------------*/

    // Sets flags on scripts so that the user can automatically switch weapon and don't stay disabled for long and also have infinite ammo.
    private void EnableAutoWeaponSwitch()
    {
        // This takes the first WeaponChooser, including inactive ones. It throws if there is none.
        Singleton<ServerManager>.instance.Player.GetComponentsInChildren<WeaponChooser>(true)[0].autoSwitchOnNewWeapon = true;
        Singleton<ServerManager>.instance.Player.GetComponentSafe<PlayerInfo>().autoRespawn = true;
        Singleton<ServerManager>.instance.Player.GetComponentSafe<PlayerInfo>().playerRespawnTime = 1;

        GenericWeapon[] weapons = Singleton<ServerManager>.instance.Player.GetComponentsInChildren<GenericWeapon>(true);
        foreach (GenericWeapon weapon in weapons)
            weapon.isInfinity = true;

        ITM_PassiveItem[] passiveItems = Singleton<ServerManager>.instance.Player.GetComponentsInChildren<ITM_PassiveItem>(true);
        foreach (ITM_PassiveItem passiveItem in passiveItems)
            passiveItem.itemTimer *= 4;
    }
}
