/*
 * Power-up HUD for the local player's ITM_Items. SetupComponents adds one sprite per available
 * item to the scroll view's container. Each frame the HUD spins the scroll view while the item is
 * randomizing, stops it on the item won, and hides it when there is none. It also shows the active
 * item's sprite, filled by the ratio of its current time to its total. Until SetupComponents runs,
 * itemScript is null and both per-frame methods do nothing.
 */
using UnityEngine;

public class PowerUPHUD : GUIWidget {
    public GameObject spritePrefab;

    public UISprite activePowerUpSprite;
    public UISprite activePowerUpBackgroundSprite;

    public UISprite pressFSprite;

    public MarioKartPowerUPEffect scrollView;

    public GameObject scrollViewSpriteContainer;

    public UISprite noItemBackground;

    ITM_Items itemScript;

	void Start () 
    {
        scrollView.gameObject.SetActive(false);
	}

	void Update () 
    {
        UpdateItemSprite();
        ShowItemTimerAndName();
	}

    protected override void SetupComponents(GameObject localPlayer)
    {
        itemScript = localPlayer.GetComponentInChildrenSafe<ITM_Items>();
        foreach (ITM_BaseItem i in itemScript.availableItems)
        {
            UISprite newSprite = (NGUITools.AddChild(scrollViewSpriteContainer, spritePrefab)).GetComponentSafe<UISprite>();
            // The object name equals the sprite name so that
            // MarioKartPowerUPEffect.CenterOnPowerUp can find the item's sprite by name.
            newSprite.name = i.itemSpriteName;
            newSprite.spriteName = i.itemSpriteName;
        }
        itemScript.onItemPickup += DoItemPickupAnimation;
    }

    void DoItemPickupAnimation()
    {

    }

    void UpdateItemSprite()
    {
        // Uses Unity's object bool test, which also treats a destroyed component as missing.
        if (!itemScript)
        {
            return;
        }
        if (itemScript.isRandomizing)
        {
            scrollView.gameObject.SetActive(true);
            scrollView.enabled = true;
            noItemBackground.gameObject.SetActive(false);
            pressFSprite.gameObject.SetActive(true);
        }
        else
        {
            if (itemScript.HasItem)
            {

                // Runs every frame while an item is held, keeping scrolling disabled and
                // re-sending OnClick to the won item's sprite.
                scrollView.CenterOnPowerUp(itemScript.AvailableItem.itemSpriteName);
                pressFSprite.gameObject.SetActive(itemScript.HasItem);
            }
            else
            {
                noItemBackground.gameObject.SetActive(true);
                scrollView.gameObject.SetActive(false);
                pressFSprite.gameObject.SetActive(false);
            }
        }
        // The active item is tracked apart from the held one; its sprite shows only while one is
        // active.
        if (itemScript.ActiveItem != null)
        {
            activePowerUpSprite.gameObject.SetActive(true);
            activePowerUpSprite.spriteName = itemScript.ActiveItem.itemSpriteName;
            activePowerUpBackgroundSprite.spriteName = itemScript.ActiveItem.itemSpriteName;
        }
        else
        {
            activePowerUpSprite.gameObject.SetActive(false);
        }



    }

    void ShowItemTimerAndName()
    {
        if (itemScript != null)
        {
            if (itemScript.ActiveItem != null)
            {
                float current = itemScript.ActiveItem.GetItemCurrentTime();
                float max = itemScript.ActiveItem.GetItemTime();
                // Current 3 with total 10 gives a fill of 0.3.
                float factor = current / max;
                activePowerUpSprite.fillAmount = factor;
            }
        }
    }
}
