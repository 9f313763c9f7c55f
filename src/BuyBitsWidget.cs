/*
 * Fills one coin-pack entry in the bits shop from a pack model, refills its labels when
 * localization runs, shows the price in the player's preferred currency, and passes a purchase
 * click to the shop window.
 */
using UnityEngine;

public class BuyBitsWidget : BaseBehaviour
{
	public UILabel title;
	public UILabel quantityLabel;	
	public UISprite packImage;	
	public UILabel currencyLabel;
	
	private CoinPackModel model;
	
	public void Setup(CoinPackModel coin)
	{
		// The model is kept so that OnLocalize can later rebuild the labels with the same pack.
		model=coin;
		Setup();
	}

	private void OnLocalize()
	{
		if(model!=null)
			Setup();
	}

	private void Setup()
	{
		title.text=Localization.Get(model.key_name);
		quantityLabel.text=string.Format("{0} Bits",model.quantity);		
		packImage.spriteName=model.key_name;
		currencyLabel.text=GetPriceLabelText();
	}

	public void Buy()
	{
		LobbyBuyBitsWindow.instance.Buy(model);
	}

	private string GetPriceLabelText()
    {
        string text=string.Empty;
        // Only BRL and EUR get their own price field; any other code falls back to the USD price.
        // For example, 4.5 becomes "US$ 4.50".
        switch (FacebookManager.instance.preferredCurrency)
        {
            case "BRL":
				text=string.Format("R$ {0:0.00}", model.brl_price);            
                break;
            case "EUR":
                text=string.Format("€ {0:0.00}", model.eur_price);            
                break;
            case "USD":
            default:
                text=string.Format("US$ {0:0.00}", model.usd_price);
                break;
        }
        return text;
    }

   
}
