/*
 * Starts the store by requesting all items for the grid, checks a purchase before the confirmation
 * step, and forwards the filter buttons to the grid.
 */
using UnityEngine;

public class StoreController : Singleton<StoreController> 
{
	public ItemWidgetGrid itemWidgetGrid;

	private void Start()
	{
		ItemModel.All.Call().OnJsonResponse<ItemModel[]>(itemWidgetGrid.OnReceivedItems);
	}

	public void BuyItem(ItemModel im)
	{
		// Ownership is checked before funds, so an owned item shows the duplicate alert even when
		// bits are short. With price 300 and 200 bits, an item not yet owned shows the
		// insufficient-funds alert.
		if(CollectionController.instance.HasItem(im))
			LobbyAlertWindow.instance.OpenDuplicatedItemAlert();
		else if(UserManager.instance.user.p_currency<im.price)
			LobbyAlertWindow.instance.OpenInsuficientFundsAlert();
		else
			LobbyBuyItemConfirmationWindow.instance.Setup(im);		
	}

	public void OpenRedeemCodeWindow()
	{
		LobbyRedeemCodeWindow.instance.OpenAtManagerLevel();
	}

	#region Filters
	public void FilterAll()
	{	
		itemWidgetGrid.ShowAll();
	}
	public void FilterHat()
	{
		itemWidgetGrid.ShowHat();	
	}
	public void FilterBody()
	{
		itemWidgetGrid.ShowBody();
	}
	public void FilterJetpack()
	{	
		itemWidgetGrid.ShowJetpack();	
	}
	#endregion
}
