using UnityEngine;

public class CollectionItemWidget : ItemWidget
{
    private bool lastState = false;

    public override void Setup(ItemModel im)
    {
        // The base setup runs first and its price text is then replaced with the unequip label.
        base.Setup(im);
        // Overwrite text.
        itemPrice.text = Localization.Get("LOBBY_COLLECTION_UNEQUIP");
    }

    /*--------------------------------------------------------------------*/
    void Start()
    {
        lastState = Singleton<UserManager>.instance.user.customization.HasItemEquiped(item.id);
        if (lastState) Select();
        else Deselect();
    }

    void Update()
    {
        // Equip state is polled each frame, and the visuals change only when the state flips.
        bool state = Singleton<UserManager>.instance.user.customization.HasItemEquiped(item.id);
        if (lastState != state)
        {
            // Switch between gray (unequipped) and selected (equip).
            if (state) Select();
            else Deselect();
        }

        lastState = state;
    }

    public override void OnWidgetClick()
    {
        // Equips item on lobby player, and store player.
        Singleton<UserManager>.instance.EquipItem(item);
        // Both the user data and the preview robot are updated, so they stay in sync.
        Singleton<StoreRobot>.instance.EquipItem(item);
    }

    public override void OnButtonClick()
    {
        // Unequip item on lobby player, and store player.
        Singleton<UserManager>.instance.UnequipItem(item);
        Singleton<StoreRobot>.instance.RemoveCustomization(item);
    }
}
