/*
 * One store item tile. Setup shows the price and localized name and starts loading the image
 * asynchronously. A click equips the item on the preview robot, and the buy button hands it to
 * StoreController. Toggle state drives select/deselect tweens, and hover shows the shared tooltip.
 */
using UnityEngine;

public class ItemWidget : BaseBehaviour 
{
	public UITexture itemTexture;
	public UILabel itemName;
	public UILabel itemPrice;	
	public ItemModel item;

	public UIButtonScale buttonScale;
	public UITweener[] tweens;

	private Texture texture;

	protected void Select()
	{
		foreach (UITweener tween in tweens) 
		{
			tween.PlayForward();
		}
		// Hover scaling is turned off while the tile is selected and restored by Deselect, so the
		// two effects do not run together.
		buttonScale.enabled=false;
	}
	
	protected void Deselect()
	{
		foreach (UITweener tween in tweens) 
		{
			tween.PlayReverse();
		}
		buttonScale.enabled=true;
	}

	public void OnStateChange()
	{
		// Reads the toggle that raised the event, so this must be called from a UIToggle callback.
		if(UIToggle.current.value)
			Select();
		else
			Deselect();
	}

	public virtual void OnWidgetClick()
	{
        GA.API.Design.NewEvent("Metrics:Revenue:Store:Try:"+item.name);
		StoreRobot.instance.EquipItem (item, true);
	}

	public virtual void OnButtonClick()
	{
        GA.API.Design.NewEvent("Metrics:Revenue:Store:ClickBuy:"+item.name);
		StoreController.instance.BuyItem (item);
	}

	public virtual void Setup(ItemModel im)
	{
		item=im;
		itemPrice.text=item.price.ToString();
		OnLocalize();		
		// The texture arrives later through SetTexture, which fades the image in over half a
		// second.
		ItemTextureLoader.instance
			.RequestItemImage(item.name,SetTexture);
	}

	private void OnLocalize()
	{
		itemName.text=Localization.Get(item.TitleKey);
	}

	private void SetTexture(Texture2D tex)
	{
		itemTexture.mainTexture=tex;
		TweenAlpha.Begin(itemTexture.gameObject, 0.5f, 1);
	}

	private void OnTooltip(bool show)
	{
		if(show)		
			ItemTooltip.instance.ShowTooltip(item, transform.position);
		else
			ItemTooltip.instance.Close();
	}
}
