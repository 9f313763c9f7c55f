/*
 * Holds the on-screen toasts for pickups and XP and exposes them through a static instance. Awake
 * clones each toast template under this widget. SetupComponents records the local player's
 * transform and subscribes the power-up toast to the player's item pickups. Weapon and XP toasts
 * follow a given target, or the player when no target is given.
 */
using UnityEngine;

public class ToastGUI : GUIWidget 
{
    public static ToastGUI instance = null;

    public Toast weaponPickupToast;
    public Toast powerUpPickupToast;
    public XPToast xpToast;

    private Toast weaponPickupToastObject;
    private Toast powerUpPickupToastObject;
    private XPToast xpToastObject;
	private Transform playerTransform;
    private ITM_Items localPlayerItem;

    private void Awake()
    {
        instance = this;

        weaponPickupToastObject = NGUITools.AddChild(gameObject, weaponPickupToast.gameObject).GetComponent<Toast>();
        powerUpPickupToastObject = NGUITools.AddChild(gameObject, powerUpPickupToast.gameObject).GetComponent<Toast>();
        xpToastObject = NGUITools.AddChild(gameObject, xpToast.gameObject).GetComponent<XPToast>();

        base.Awake();
    }

    protected override void SetupComponents(GameObject localPlayer)
    {
        playerTransform = localPlayer.GetComponentSafe<PlayerInfo>().transform;

        localPlayerItem = localPlayer.GetComponentInChildrenSafe<ITM_Items>(false);
        localPlayerItem.onItemPickup += DoPowerUpToast;
    }

	private Transform GetTransform(Transform original)
	{
		// A null target falls back to the player's transform, which is set only once
		// SetupComponents has run.
		if(original == null)
		{
			return playerTransform;
		}
		return original;
	}

    public void DoWeaponToast(string weaponName, Transform target = null)
    {
		weaponPickupToastObject.setup(weaponName, string.Empty,GetTransform(target));
    }

    public void DoPowerUpToast()
    {
        // Shows the item currently available to the player, with its name and sprite, always
        // placed over the player.
        powerUpPickupToastObject.setup(localPlayerItem.AvailableItem.itemName, 
                                       localPlayerItem.AvailableItem.itemSpriteName, playerTransform);
    }

    public void DoXpToast(float amount, Transform target = null)
    {
        xpToastObject.AddXP(amount, GetTransform(target));
    }
}
