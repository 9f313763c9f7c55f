/*
 * Confirms a completed purchase with the item's name and image and lets the player equip it right
 * away.
 */
using UnityEngine;

public class LobbyBuyItemSuccessWindow : NGUIAnimatedWindow
{
	public UILabel text;
	public UITexture itemTexture;

	private ItemModel model;


	private static LobbyBuyItemSuccessWindow _instance = null;
	public static LobbyBuyItemSuccessWindow instance
	{
		get
		{
			if (_instance == null)
			{ _instance = GameObject.FindObjectOfType<LobbyBuyItemSuccessWindow>(); }
			
			return _instance;
		}
	}

	public void SetupAndOpen(ItemModel im)
	{
		model=im;
		Setup();
		// Setup runs before the window opens, so it opens with the message already filled in.
		OpenAtManagerLevel();
	}

	private void OnLocalize()
	{
		if(model!=null)
			Setup();
	}

	private void Setup()
	{
		text.text=string.Format(Localization.Get("LOBBY_BUY_ITEM_SUCCESS_MESSAGE"),model.title);		
		ItemTextureLoader.instance
			.RequestItemImage(model.name,OnReceivedImage);
	}

	private void OnReceivedImage(Texture2D tex)
	{
		itemTexture.mainTexture=tex;
	}

	public void Equip()
	{
		// The item is equipped on the user and on the store preview robot, and then the window
		// closes.
		UserManager.instance.EquipItem(model);
        StoreRobot.instance.EquipItem(model);
		CloseAtManagerLevel();
	}
}
