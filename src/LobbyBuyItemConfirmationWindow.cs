/*
 * Asks the player to confirm an item purchase and sends it. Setup resets the one-shot purchase
 * flag, fills the text and image, and opens the window. Buy sends one request per opening, and the
 * response either opens the success window and reloads the user's items, or logs an error and
 * shows the error alert.
 */
using UnityEngine;

public class LobbyBuyItemConfirmationWindow : NGUIAnimatedWindow
{
	public UILabel text;
	public UILabel priceLabel;
	public UITexture itemTexture;

	private ItemModel model;
	/// <summary>
	/// Cleared by Buy and set again only by Setup(ItemModel), so repeated clicks before a response
	/// send only one request.
	/// </summary>
	private bool canBuy=true;

	private static LobbyBuyItemConfirmationWindow _instance = null;
	public static LobbyBuyItemConfirmationWindow instance
	{
		get
		{
			if (_instance == null)
			{ _instance = GameObject.FindObjectOfType<LobbyBuyItemConfirmationWindow>(); }
			
			return _instance;
		}
	}

	public int userBits
	{
		get { return UserManager.instance == null ? 0 : UserManager.instance.user.p_currency; }
		set { } 
	}

	public void Setup(ItemModel im)
	{
		model=im;
		canBuy=true;
		Setup();
		OpenAtManagerLevel();
	}

	private void OnLocalize()
	{
		if(model!=null)
			Setup();
	}

	private void Setup()
	{
		text.text=string.Format(Localization.Get("LOBBY_BUY_ITEM_MESSAGE"),model.title);
		priceLabel.text=model.price.ToString();
		// The image comes back asynchronously through OnReceivedImage.
		ItemTextureLoader.instance
			.RequestItemImage(model.name,OnReceivedImage);
	}
	private void OnReceivedImage(Texture2D tex)
	{
		itemTexture.mainTexture=tex;
	}

	public void Buy()
	{
		if(!canBuy)
			return;

		StoreModel.BuyItem.Call(UserManager.instance.user.id,model.id)
			.OnTextResponse(OnBuyResponse);
		canBuy=false;

        GA.API.Design.NewEvent("Metrics:Revenue:Store:Buy:"+model.name);
	}

	private void OnBuyResponse(string message)
	{
		// Only the exact text OK counts as success; any other response body is logged and shown as
		// an error.
		if(message=="OK")
		{
			LobbyBuyItemSuccessWindow.instance.SetupAndOpen(model);
			CollectionController.instance.LoadUserItems();
		}
		else
		{			
			GA.API.Error.NewErrorEvent(GA_Error.SeverityType.error, "Store:BuyFail \""+message+"\"");
			LobbyAlertWindow.instance.OpenErrorAlert();
		}

        // User info is refreshed on success and on failure.
        UserManager.instance.UpdateUserInfo();
	}
}
